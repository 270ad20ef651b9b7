/*
 * Shows the challenge-mode HUD: best score, current score, balls left and wind. OnEnable fills
 * every label once from PlayerInfo and Game. Update then polls Game each frame and rebuilds only
 * the labels whose cached value in _score or _ball has changed. It also dims the wind display
 * while a fireball or freeze item is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChallenge : UIMode {

    [SerializeField] private Text _txtBestScore;
    [SerializeField] private Text _txtScore;
    /// <summary>
    /// Last score written to _txtScore; compared with Game.Instance.score so the string is rebuilt
    /// only on change.
    /// </summary>
    private int _score;

    [SerializeField] private Text _txtBall;
    /// <summary>
    /// Last balls-left value written to _txtBall, cached for the same reason as _score.
    /// </summary>
    private int _ball;

    [SerializeField] private Sprite _sprWindRight;
    [SerializeField] private Sprite _sprWindLeft;
    [SerializeField] private Image _windBg;
    [SerializeField] private Text _txtWind;
    [SerializeField] private Image _windStop;

    void OnEnable() {
        _txtBestScore.text = string.Format("{0}", PlayerInfo.Instance.challengeBestScore);

        _score = 0;
        _txtScore.text = string.Format("{0}", _score);

        // Balls left is the map limit minus balls thrown, e.g. a _limit of 10 with 3 thrown shows
        // 7.
        int ball = Game.Instance.mapTool._limit - Game.Instance.ballManager.throwBallCount;
        if (_ball != ball) {
            _ball = ball;
            _txtBall.text = string.Format("{0}", _ball);
        }

        // The wind panel is hidden when wind is exactly zero. Otherwise the sign picks the arrow
        // sprite and the label shows the magnitude to one decimal, e.g. -2.5 gives the left arrow
        // and "2.5m/s".
        _windBg.gameObject.SetActive(Game.Instance.wind != 0f);
        if (Game.Instance.wind < 0f) {
            _windBg.sprite = _sprWindLeft;
        } else if (Game.Instance.wind > 0f) {
            _windBg.sprite = _sprWindRight;
        }
        _txtWind.text = string.Format("{0:F1}m/s", Mathf.Abs(Game.Instance.wind));
    }

    void Update() {
        if (Game.Instance.score != _score) {
            _score = Game.Instance.score;
            _txtScore.text = string.Format("{0}", _score);

            // While the run ties or beats the stored best, the best label mirrors the current
            // score; the stored best itself is not changed here.
            if (_score >= PlayerInfo.Instance.challengeBestScore) {
                _txtBestScore.text = _txtScore.text;
            }
        }

        int ball = Game.Instance.mapTool._limit - Game.Instance.ballManager.throwBallCount;
        if (_ball != ball) {
            _ball = ball;
            _txtBall.text = string.Format("{0}", _ball);
        }

        // While either item is active the wind is shown as suspended: half-transparent panel and
        // text plus the stop icon.
        bool isItem = Game.Instance.isFireball || Game.Instance.isFreeze;

        if (isItem) {
            _windBg.color = new Color(1f, 1f, 1f, 0.5f);
            _txtWind.color = _windBg.color;
            _windStop.enabled = true;
        } else {
            _windBg.color = Color.white;
            _txtWind.color = _windBg.color;
            _windStop.enabled = false;
        }
    }
}
