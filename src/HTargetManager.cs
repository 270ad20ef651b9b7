/*
 * Groups the HTarget children of one obstacle. init collects and initialises them, and only init
 * fills _targets, so it must run before Update. reset resets each target, and once every target is
 * held at 75° Update resets the whole group. setHTargetSize gives the small mesh to all but
 * mapTool._htargetBig of the targets, chosen at random without repeats.
 */
using System.Collections.Generic;
using UnityEngine;

public class HTargetManager : Obstacle {
    private HTarget[] _targets;

    public override void init()
    {
        base.init();
        _targets = this.gameObject.GetComponentsInChildren<HTarget>();
        foreach (HTarget hTarget in _targets)
        {
            hTarget.init();
        }
    }

    public override void reset()
    {
        base.reset();
        foreach (HTarget hTarget in _targets)
        {
            hTarget.reset();
        }
    }

    void Update()
    {
        foreach (HTarget _hTarget in _targets)
        {
            if (!_hTarget.isHit())
            {
                // A single target not yet held is enough to skip the reset for this frame.
                return;
            }
        }
        reset();
    }

    public void setHTargetSize()
    {
        // With 5 targets and _htargetBig 2, three distinct random targets get the small mesh.
        int _count = _targets.Length - Game.Instance.mapTool._htargetBig;
        List<int> _indexList = new List<int>();
        for (int i = 0; i < _targets.Length; i++)
        {
            _indexList.Add(i);
        }
        for (int i = 0; i < _count; i++)
        {
            int _randomIndex = Random.Range(0, _indexList.Count);
            _targets[_indexList[_randomIndex]].setSmallTarget();
            _indexList.RemoveAt(_randomIndex);
        }
    }
}
