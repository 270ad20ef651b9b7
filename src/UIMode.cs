using UnityEngine;

/// <summary>
/// Base of the in-game panels of each game mode; UIIngame shows the one of the current mode.
/// </summary>
public class UIMode : MonoBehaviour
{
}
