using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's mission, shown the first time a level is entered: the level and its limit. Closing
/// it starts the level's tutorial.
/// </summary>
public class MissionPopup : UIScreen
{
    [SerializeField] private Text _txtLevel;
    [SerializeField] private Text _txtLimit;

    void OnEnable()
    {
        _txtLevel.text = string.Format("Level {0}", PlayerInfo.Instance.level);
        _txtLimit.text = string.Format("{0}", Game.Instance.mapTool._limit);
    }

    public override void close()
    {
        base.close();
        UIManager.Instance.showPopup("TutorialPopup", 0, true);
    }
}
