/*
 * Shows a turn banner for one real-time second. OnEnable stops game time and, going by isMyTurn,
 * shows the my/rival images in multi mode or the player 1/player 2 images otherwise. A coroutine
 * then closes the popup, and OnDisable resumes time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITurnAlert : UIScreen {

    [SerializeField] private GameObject _imgMyTurn;
    [SerializeField] private GameObject _imgRivalTurn;

    [SerializeField] private GameObject _imgPlayer1Turn;
    [SerializeField] private GameObject _imgPlayer2Turn;

    void OnEnable() {
        // 시간 정지.
        Time.timeScale = 0f;

        StartCoroutine(closePopup());

        if (GameManager.Instance.gameMode == GameManager.GameMode.MULTI) {
            _imgMyTurn.SetActive(Game.Instance.isMyTurn);
            _imgRivalTurn.SetActive(!Game.Instance.isMyTurn);
            _imgPlayer1Turn.SetActive(false);
            _imgPlayer2Turn.SetActive(false);
        } else {
            _imgMyTurn.SetActive(false);
            _imgRivalTurn.SetActive(false);
            _imgPlayer1Turn.SetActive(Game.Instance.isMyTurn);
            _imgPlayer2Turn.SetActive(!Game.Instance.isMyTurn);
        }
    }

    void OnDisable() {
        // 시간 부활.
        Time.timeScale = 1f;
    }

    IEnumerator closePopup() {
        // Needs a real-time wait: timeScale is 0 here, so a scaled wait would never finish.
        yield return new WaitForSecondsRealtime(1f);

        closeWithoutSound();
    }
}
