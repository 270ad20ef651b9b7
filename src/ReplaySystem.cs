using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a multi turn knocked down, kept for its replay.
/// </summary>
public class ReplaySystem : MonoBehaviour
{
    public static ReplaySystem Instance { get; private set; }

    public bool _isDown = false;
    public bool _isFireball = false;
    public List<int> _targetIndex = new List<int>();

    void Awake()
    {
        Instance = this;
    }
}
