/*
 * Shows the reward and adds it to the player's diamonds each time the popup is enabled, so reward
 * must be set first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardPopup : MonoBehaviour {

    public int reward;

    [SerializeField] private Text _txtReward;

    void OnEnable() {
        _txtReward.text = string.Format("{0}", reward);
		PlayerInfo.Instance.diamond += reward;

    }

    public void close() {
        gameObject.SetActive(false);
    }
}
