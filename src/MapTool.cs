using UnityEngine;

/// <summary>
/// The current map's settings, set in the scene.
/// </summary>
public class MapTool : MonoBehaviour
{
    // Balls per round, or seconds when Game.isInfinityBall.
    public int _limit = 10;
    // How many boards of an HTargetManager stay big.
    public int _htargetBig = 0;
    // The levels played in hard mode.
    [SerializeField] private int[] _hardLevels = new int[0];

    public bool isHardmode(int level)
    {
        return System.Array.IndexOf(_hardLevels, level) >= 0;
    }
}
