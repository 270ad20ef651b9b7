using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens popups by name over the screen, and hands the back key to the top popup, else to the
/// screen.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    [SerializeField] private UIScreen _screen;
    // Each popup is found by its object's name: TurnPopup, PausePopup, ShopPopup, ...
    [SerializeField] private UIScreen[] _popups;

    // Open popups in the order they opened; the last is on top.
    private List<UIScreen> _openPopups = new List<UIScreen>();

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIScreen popup = topPopup();
            if (popup != null)
            {
                popup.backkey();
            }
            else if (_screen.gameObject.activeSelf)
            {
                _screen.backkey();
            }
        }
    }

    /// <summary>
    /// Opens the popup of that name and hands it extraValue; closeOthers first closes the open
    /// ones.
    /// </summary>
    public void showPopup(string name, int extraValue, bool closeOthers)
    {
        if (closeOthers)
        {
            closePopups();
        }
        foreach (UIScreen popup in _popups)
        {
            if (popup.name == name)
            {
                _openPopups.Remove(popup);
                _openPopups.Add(popup);
                popup.gameObject.SetActive(true);
                popup.setExtraValue(extraValue);
                return;
            }
        }
    }

    public bool isAlreadyPopup()
    {
        return topPopup() != null;
    }

    public void closePopups()
    {
        foreach (UIScreen popup in _popups)
        {
            if (popup.gameObject.activeSelf)
            {
                popup.closeWithoutSound();
            }
        }
    }

    public void closeScreen()
    {
        _screen.closeWithoutSound();
    }

    UIScreen topPopup()
    {
        _openPopups.RemoveAll(popup => !popup.gameObject.activeSelf);
        return _openPopups.Count > 0 ? _openPopups[_openPopups.Count - 1] : null;
    }
}
