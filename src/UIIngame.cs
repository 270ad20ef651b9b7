/*
 * Runs the in-game screen for every game mode. OnEnable resets item flags, shows or hides the
 * banner ad, marks Game as in-game and counts the play. It then writes the level label, activates
 * only the UI for the current mode and opens the turn or mission popup. nextStage and prevStage
 * change the level, reset Game and rerun OnEnable to rebuild the screen. Update flashes a time
 * alert and starts the freeze overlay. The back key and app pause both go through pause().
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIIngame : UIScreen {

    [SerializeField] private UIMode _stageUI;
    [SerializeField] private UIMode _challengeUI;
    [SerializeField] private UIMode _twoplayerUI;
    [SerializeField] private UIMode _multi;

    [SerializeField] private Text _txtLevel;

    [SerializeField] private AudioClip _soundGameStart;
    [SerializeField] private AudioClip _soundAlertMulti;
    [SerializeField] private AudioClip _soundAlertStage;

    /// <summary>
    /// True once the alert sound has played for the current alert period; cleared when the alert
    /// ends so the sound plays again next time.
    /// </summary>
    private bool _isAlertSound;
    [SerializeField] private Image _imgAlert;
    [SerializeField] private Image _imgFreeze;

    /// <summary>
    /// Keeps itemFreezeEffect from starting twice; the coroutine clears it when it finishes.
    /// </summary>
    private bool _isFreezeEffect;

    void OnEnable() {
        Game.Instance.isFireball = false;
        Game.Instance.isFreeze = false;
        Game.Instance.ballManager.setFireballEffect(0, false);
        Game.Instance.ballManager.setFireballEffect(1, false);

		if (GameManager.Instance.gameMode == GameManager.GameMode.MULTI || GameManager.Instance.gameMode == GameManager.GameMode.TWO_PLAYER) {
			Adapter.Instance.send (MESSAGE.HIDE_ADMOB_BANNER);
		} else {
			Adapter.Instance.send (MESSAGE.SHOW_ADMOB_BANNER);
		}

        Game.Instance.isIngame = true;

        GameManager.Instance.gamePlayCount++;

        // Gives e.g. "Level : 3 Hard" in hard mode, otherwise "Level : 3 " with a trailing space.
        bool isHard = Game.Instance.mapTool.isHardmode(PlayerInfo.Instance.level);
        _txtLevel.text = string.Format("Level : {0} {1}", PlayerInfo.Instance.level, isHard ? "Hard" : string.Empty);

        // When gameMode is one of these four modes, exactly that mode's UI is active and the other
        // three are hidden.
        _stageUI.gameObject.SetActive(GameManager.Instance.gameMode == GameManager.GameMode.STAGE);
        _challengeUI.gameObject.SetActive(GameManager.Instance.gameMode == GameManager.GameMode.CHALLENGE);
        _twoplayerUI.gameObject.SetActive(GameManager.Instance.gameMode == GameManager.GameMode.TWO_PLAYER);
        _multi.gameObject.SetActive(GameManager.Instance.gameMode == GameManager.GameMode.MULTI);

        if (GameManager.Instance.gameMode == GameManager.GameMode.TWO_PLAYER || GameManager.Instance.gameMode == GameManager.GameMode.MULTI) {
            SoundManager.PlaySound(_soundGameStart, 1f);

            UIManager.Instance.showPopup("TurnPopup", 0, true);
        } else if (GameManager.Instance.gameMode == GameManager.GameMode.STAGE) {
            // displayMissionInfo remembers the last level whose mission popup was shown, so the
            // popup appears on first entry and replays of the same level only play the start
            // sound.
            if (GameManager.Instance.displayMissionInfo != PlayerInfo.Instance.level) {
                GameManager.Instance.displayMissionInfo = PlayerInfo.Instance.level;

                UIManager.Instance.showPopup("MissionPopup", 0, true);
            } else {
                SoundManager.PlaySound(_soundGameStart, 1f);
            }
        }

		_imgAlert.enabled = false;
		_isAlertSound = false;

		_imgFreeze.enabled = false;
		_isFreezeEffect = false;
    }

    void Update() {
        // The time alert runs only for infinity-ball games and the two turn-based modes.
        if (Game.Instance.isInfinityBall || GameManager.Instance.gameMode == GameManager.GameMode.MULTI || GameManager.Instance.gameMode == GameManager.GameMode.TWO_PLAYER) {
            bool isAlert = false;

            if (GameManager.Instance.gameMode == GameManager.GameMode.MULTI || GameManager.Instance.gameMode == GameManager.GameMode.TWO_PLAYER) {
                // Turn modes alert at a fixed 7.5 s of playTime; other games alert past 75% of
                // _limit, e.g. a _limit of 20 alerts after 15 s.
                isAlert = Game.Instance.playTime >= 7.5f;
            } else {
                isAlert = Game.Instance.playTime > Game.Instance.mapTool._limit * 0.75f;
            }

            if (isAlert) {
                if (!_isAlertSound) {
                    _isAlertSound = true;

                    if (GameManager.Instance.gameMode == GameManager.GameMode.MULTI || GameManager.Instance.gameMode == GameManager.GameMode.TWO_PLAYER) {
                        SoundManager.PlaySound(_soundAlertMulti, 1f);
                    } else {
                        SoundManager.PlaySound(_soundAlertStage, 1f);
                    }
                }

                _imgAlert.enabled = true;

                // Alpha follows a triangle wave with a 1 s period: a fraction of 0.25 gives 0.5,
                // 0.5 gives 1, and 0.75 gives 0.5 again.
                float secondFraction = Game.Instance.playTime % 1;
                float percent = 0f;
                if (secondFraction < 0.5f) {
                    percent = secondFraction / 0.5f;
                } else {
                    percent = (0.5f - (secondFraction - 0.5f)) / 0.5f;
                }
                _imgAlert.color = new Color(1f, 1f, 1f, percent);
            } else {
                _imgAlert.enabled = false;
                _isAlertSound = false;
            }
        }

        // Starts the overlay once per freeze; _isFreezeEffect stays true until the coroutine ends.
        if (Game.Instance.isFreeze && !_isFreezeEffect) {
            _isFreezeEffect = true;
            StartCoroutine(itemFreezeEffect());
        }
    }

    /// <summary>
    /// Always reports the key as handled, even when pause() does nothing.
    /// </summary>
    public override bool backkey() {
        pause();
        return true;
    }

    void OnApplicationPause(bool isPause) {
        if (isPause) {
            pause();
        }
    }

    public void nextStage() {
        // 스테이지 상승.
        PlayerInfo.Instance.level++;

        Game.Instance.reset();
        // Calling OnEnable directly reapplies the whole entry setup for the new level, including
        // the play count and the popups.
        OnEnable();
    }

    public void prevStage() {
        // 스테이지 하강.
        PlayerInfo.Instance.level--;
        // The level never drops below 1.
        if (PlayerInfo.Instance.level < 1) {
            PlayerInfo.Instance.level = 1;
        }

        Game.Instance.reset();
        OnEnable();
    }

    public void reset() {
        Game.Instance.reset();
    }

    public void pause() {
        // Pausing is ignored in multi mode and while any popup is open, so pause popups never
        // stack.
        if (GameManager.Instance.gameMode == GameManager.GameMode.MULTI) {
            return;
        }

        if (UIManager.Instance.isAlreadyPopup()) {
            return;
        }

        SoundManager.PlaySound(_soundButton, 1f);
        UIManager.Instance.showPopup("PausePopup", 0, true);
    }

    public void itemFireball() {
        Game.Instance.itemFireball();
    }

    public void itemFreeze() {
        Game.Instance.itemFreeze();
    }

    #region Item Effect
    /// <summary>
    /// Fades the freeze image from opaque to clear over 5 s, e.g. alpha is 0.5 at 2.5 s. It stops
    /// early once isFreeze turns false.
    /// </summary>
    IEnumerator itemFreezeEffect() {
        _imgFreeze.color = Color.white;
        _imgFreeze.enabled = true;

        float time = 0f;
        Color color = Color.white;
        while (time < 5f && Game.Instance.isFreeze) {
            time += Time.deltaTime;

            color.a = 1f - (time / 5f);
            _imgFreeze.color = color;

            yield return null;
        }

        _imgFreeze.enabled = false;
        _isFreezeEffect = false;
    }
    #endregion
}
