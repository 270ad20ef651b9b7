/*
 * Shop popup with diamond, gold and ball tabs. setExtraValue picks the tab from 0–5, where values
 * of 3 and up also set _isBanner so OnDisable shows the banner again. The tab buttons keep the
 * current _isBanner when switching tabs. OnEnable hides the banner, pauses time and fills the
 * price labels. buyGold trades diamonds for gold locally, while buyDiamond passes the index on
 * through Adapter.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopPopup : UIScreen {

    public GameObject _tabDiamond;
    public GameObject _tabGold;
    public GameObject _tabBall;

    [SerializeField] private GameObject _needGoldPopup;
    [SerializeField] private GameObject _needDiamondPopup;

    [SerializeField] private Image _imgGoldPopupYes;
    [SerializeField] private Image _imgGoldPopupNo;

    [SerializeField] private Image _imgDiamondPopupYes;
    [SerializeField] private Image _imgDiamondPopupNo;

    [SerializeField] private Sprite _sprYesJa;
    [SerializeField] private Sprite _sprNoJa;

    [SerializeField] private Text[] _txtDiaPrices;

    [SerializeField] private ScrollRect _ballScrollBar;

    [SerializeField] private Image _imgShop;
    [SerializeField] private Sprite _sprShopJa;

	/// <summary>
	/// Whether closing the shop should show the banner again; only setExtraValue sets it.
	/// </summary>
	private bool _isBanner;

	void Awake(){
		if (GameManager.Instance.myLanguage.Equals ("ja")) {
			_imgShop.sprite = _sprShopJa;
			_imgShop.SetNativeSize ();

			_imgGoldPopupYes.sprite = _sprYesJa;
			_imgGoldPopupNo.sprite = _sprNoJa;

			_imgDiamondPopupYes.sprite = _sprYesJa;
			_imgDiamondPopupNo.sprite = _sprNoJa;
		}
	}

    void OnEnable() {
		Adapter.Instance.send(MESSAGE.HIDE_ADMOB_BANNER);

        Time.timeScale = 0f;

        // Label i shows the price of in-app item i, so the array order must match the item
        // indices.
        for (int i = 0; i < _txtDiaPrices.Length; i++) {
            _txtDiaPrices[i].text = string.Format("{0}", GameManager.Instance.getInappPrice(i));
        }
    }

    void OnDisable() {
		if(_isBanner){
			Adapter.Instance.send(MESSAGE.SHOW_ADMOB_BANNER);
		}

        Time.timeScale = 1f;
    }

    public override void setExtraValue(int extraValue) {
        // 0 and 3 open diamonds, 1 and 4 gold, 2 and 5 balls; any value outside 0–5 leaves all
        // three tabs hidden.
        _tabDiamond.SetActive(extraValue == 0 || extraValue == 3);
		_tabGold.SetActive(extraValue == 1 || extraValue == 4);
		_tabBall.SetActive(extraValue == 2 || extraValue == 5);

		if(extraValue<3){
			_isBanner = false;
		}else{
			_isBanner = true;
		}

        _needGoldPopup.SetActive(false);
        _needDiamondPopup.SetActive(false);
    }

    public override bool backkey() {
        // The first back press closes an open need-popup; the next one closes the shop.
        if (_needDiamondPopup.activeSelf || _needGoldPopup.activeSelf) {
            closeNeedPopup();
            return true;
        }

        close();
        return true;
    }

    public void buyDiamond(int index) {
        SoundManager.PlaySound(_soundButton, 1f);

        // Only sends the index out; this class handles no purchase result.
        Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, index);
    }

    public void buyGold(int index) {
		SoundManager.PlaySound(_soundButton, 1f);
		int gold = 0;
		int diamond = 0;

        // An index outside 0–5 leaves both amounts 0, so the purchase passes the check and changes
        // nothing.
        switch (index) {
		case 0:
			gold = 5000;
			diamond = 500;
			break;
		case 1:
			gold = 10000;
			diamond = 1000;
			break;
		case 2:
			gold = 22000;
			diamond = 2000;
			break;
		case 3:
			gold = 33000;
			diamond = 3000;
			break;
		case 4:
			gold = 65000;
			diamond = 5000;
			break;
		case 5:
			gold = 150000;
			diamond = 10000;
			break;
           
        }

		// E.g. index 2 with 1500 diamonds shows the need popup; with 2500 it adds 22000 gold and
		// leaves 500 diamonds.
		if (PlayerInfo.Instance.diamond < diamond)
        {
            showNeedDiamondPopup();
        }
        else
        {
            PlayerInfo.Instance.gold += gold;
			PlayerInfo.Instance.diamond -= diamond;

        }
    }

    public void showDiamondTab() {
        SoundManager.PlaySound(_soundButton, 1f);

		if(_isBanner){
			setExtraValue (3);
		}else{
			setExtraValue (0);
		}
    }

    public void showGoldTab() {
        SoundManager.PlaySound(_soundButton, 1f);

		if(_isBanner){
			setExtraValue (4);
		}else{
			setExtraValue (1);
		}
    }

    public void showBallTab() {
        SoundManager.PlaySound(_soundButton, 1f);

		if(_isBanner){
			setExtraValue (5);
		}else{
			setExtraValue (2);
		}
        // Clamps the scroll position back into the 0–1 range.
        _ballScrollBar.verticalNormalizedPosition = Mathf.Clamp01(_ballScrollBar.verticalNormalizedPosition);
    }

    public void showNeedDiamondPopup() {
        _needDiamondPopup.SetActive(true);
    }

    public void showNeedGoldPopup() {
        _needGoldPopup.SetActive(true);
    }

    public void closeNeedPopup() {
        SoundManager.PlaySound(_soundButton, 1f);

        _needGoldPopup.SetActive(false);
        _needDiamondPopup.SetActive(false);
    }
}
