/*
 * Scoring panel for turn-based modes. A fireball entering during the local player's turn, or at
 * any time in two-player mode, hides the parent and credits _num points to the side whose turn it
 * is. The hit is also recorded in ReplaySystem, and a floating score popup appears just in front
 * of the panel.
 */
using UnityEngine;

public class FireballTagMultiPanel : MonoBehaviour
{
    public int _num = 0;
    public int _index = 0;

    [SerializeField] private GameObject _panelScore;
    [SerializeField] private TextMesh _text;

    void OnTriggerEnter(Collider other)
    {
        // Outside these two conditions the trigger is ignored entirely, even for fireballs.
        if (Game.Instance.isMyTurn || GameManager.Instance.gameMode == GameManager.GameMode.TWO_PLAYER)
        {
            if ((1 << other.gameObject.layer & LayerMask.GetMask("Fireball")) == 0)
            {
                return;
            }

            transform.parent.gameObject.SetActive(false);
            if (Game.Instance.isMyTurn)
            {
                Game.Instance.score += _num;
            }
            else
            {
                Game.Instance.enemyScore += _num;
            }

            ReplaySystem.Instance._isDown = true;
            ReplaySystem.Instance._isFireball = true;
            ReplaySystem.Instance._targetIndex.Add(_index);

            GameObject _panelObj = Instantiate(_panelScore,
                transform.position + new Vector3(0, 0, -0.2f),
                Quaternion.identity);
            // The popup copies this panel's font size.
            _panelObj.GetComponent<ChallengeScore>().setNum(_num, _text.fontSize);
        }
    }
}
