using UnityEngine;

/// <summary>
/// The player's progress, settings and money.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    public static PlayerInfo Instance { get; private set; }

    public int level = 1;
    public int challengeBestScore = 0;
    public bool isBgm = true;
    public bool isEffect = true;
    public int diamond = 0;
    public int gold = 0;

    void Awake()
    {
        Instance = this;
    }
}
