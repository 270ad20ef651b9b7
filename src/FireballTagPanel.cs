/*
 * Panel that any fireball entering its trigger hides; only panels worth more than 1 award points
 * and show a popup. In challenge mode the points go to score; in other modes they go to score or
 * enemyScore depending on isMyTurn.
 */
using UnityEngine;

public class FireballTagPanel : MonoBehaviour {
    public int _num = 0;
    [SerializeField] private GameObject _panelScore;
    [SerializeField] private TextMesh _text;

    void OnTriggerEnter(Collider other)
    {
        if ((1 << other.gameObject.layer & LayerMask.GetMask("Fireball")) == 0) {
            return;
        }

        transform.parent.gameObject.SetActive(false);
        // A panel with a _num of 1 or less is only removed, with no score change and no popup.
        if (_num > 1)
        {
            if (GameManager.Instance.gameMode == GameManager.GameMode.CHALLENGE)
            {
                Game.Instance.score += _num;
            }
            else
            {
                if (Game.Instance.isMyTurn)
                {
                    Game.Instance.score += _num;
                }
                else
                {
                    Game.Instance.enemyScore += _num;
                }
            }
            // The popup sits 0.2 units toward negative z from the panel.
            GameObject _panelObj = Instantiate(_panelScore,
                transform.position + new Vector3(0, 0, -0.2f),
                Quaternion.identity);
            _panelObj.GetComponent<ChallengeScore>().setNum(_num, _text.fontSize);
        }
    }
}
