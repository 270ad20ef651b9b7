using UnityEngine;

/// <summary>
/// What the player chose to play, and the device's language and store prices.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameMode
    {
        STAGE,
        CHALLENGE,
        TWO_PLAYER,
        MULTI
    }

    public enum GameType
    {
        CAN,
        FRUITS
    }

    public static GameManager Instance { get; private set; }

    public GameMode gameMode = GameMode.STAGE;
    public GameType gameType = GameType.CAN;

    [HideInInspector] public int gamePlayCount = 0;
    // The level whose mission popup was shown last.
    [HideInInspector] public int displayMissionInfo = 0;
    [HideInInspector] public string myLanguage = "en";

    // The price text of each in-app product, by product index, from the store's product list.
    [SerializeField] private string[] _inappPrices;

    void Awake()
    {
        Instance = this;
        myLanguage = Application.systemLanguage == SystemLanguage.Japanese ? "ja" : "en";
    }

    public string getInappPrice(int index)
    {
        return _inappPrices[index];
    }
}
