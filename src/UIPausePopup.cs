/*
 * Pause popup. Awake swaps in Japanese sprites when the language is "ja", before OnEnable reads
 * the effect sprites. OnEnable replaces the banner ad with the middle ad, shows the current sound
 * settings and freezes game time. OnDisable restores time. The buttons toggle the PlayerInfo sound
 * flags, open ChoicePopup with 0 for the main menu or 1 for retry, or close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPausePopup : UIScreen {

    [SerializeField] private Image _imgBgm;
    [SerializeField] private Sprite _sprBgmOn;
    [SerializeField] private Sprite _sprBgmOff;

    [SerializeField] private Image _imgEffect;
    [SerializeField] private Sprite _sprEffectOn;
    [SerializeField] private Sprite _sprEffectOff;

    [SerializeField] private Sprite _sprEffectOnJa;
    [SerializeField] private Sprite _sprEffectOffJa;


    [SerializeField] private Image _imgExit;
    [SerializeField] private Sprite _sprExitJa;

    [SerializeField] private Image _imgRetry;
    [SerializeField] private Sprite _sprRetryJa;

    [SerializeField] private Image _imgContinue;
    [SerializeField] private Sprite _sprContinueJa;


    void Awake(){
		if (GameManager.Instance.myLanguage.Equals ("ja")) {
			// Replaces the default effect sprites, so every later on/off choice uses the Japanese
			// versions.
			_sprEffectOn = _sprEffectOnJa;
			_sprEffectOff = _sprEffectOffJa;

			_imgExit.sprite = _sprExitJa;
			// SetNativeSize resizes each image to its new sprite's pixel size.
			_imgExit.SetNativeSize ();

			_imgRetry.sprite = _sprRetryJa;
			_imgRetry.SetNativeSize ();

			_imgContinue.sprite = _sprContinueJa;
			_imgContinue.SetNativeSize ();
		}

	}

    void OnEnable() {
		Adapter.Instance.send(MESSAGE.HIDE_ADMOB_BANNER);
		Adapter.Instance.send(MESSAGE.SHOW_ADMOB_MIDDLE);

		_imgBgm.sprite = PlayerInfo.Instance.isBgm ? _sprBgmOn : _sprBgmOff;
        _imgEffect.sprite = PlayerInfo.Instance.isEffect ? _sprEffectOn : _sprEffectOff;

        // 시간 정지.
        Time.timeScale = 0f;
    }

    void OnDisable() {
        // 시간 부활.
        Time.timeScale = 1f;
    }

    public override bool backkey() {
        continueGame();
        return true;
    }

    public void setBgm() {
        // 음악 on/off
        PlayerInfo.Instance.isBgm = !PlayerInfo.Instance.isBgm;

        // Refreshes the icon from the stored flag so the icon and the setting stay in step.
        _imgBgm.sprite = PlayerInfo.Instance.isBgm ? _sprBgmOn : _sprBgmOff;

        SoundManager.PlaySound(_soundButton, 1f);
    }

    public void setEffect() {
        // 사운드 on/off
        PlayerInfo.Instance.isEffect = !PlayerInfo.Instance.isEffect;

        _imgEffect.sprite = PlayerInfo.Instance.isEffect ? _sprEffectOn : _sprEffectOff;

        SoundManager.PlaySound(_soundButton, 1f);
    }

    public void gotoMain() {
        SoundManager.PlaySound(_soundButton, 1f);

        UIManager.Instance.showPopup("ChoicePopup", 0, false);
    }

    public void retry() {
        SoundManager.PlaySound(_soundButton, 1f);

        UIManager.Instance.showPopup("ChoicePopup", 1, false);
    }

    public void continueGame() {
        Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
		// The banner returns only in stage and challenge; UIIngame hides it for the two-player
		// modes.
		if (GameManager.Instance.gameMode == GameManager.GameMode.STAGE || GameManager.Instance.gameMode == GameManager.GameMode.CHALLENGE) {
			Adapter.Instance.send(MESSAGE.SHOW_ADMOB_BANNER);
		}

        // 창 닫기
        close();
    }
}
