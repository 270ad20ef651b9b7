using UnityEngine;

/// <summary>
/// Base of the screens and popups that UIManager shows.
/// </summary>
public class UIScreen : MonoBehaviour
{
    [SerializeField] protected AudioClip _soundButton;

    /// <summary>
    /// The back key; false when it is left unhandled. By default it closes the screen.
    /// </summary>
    public virtual bool backkey()
    {
        close();
        return true;
    }

    /// <summary>
    /// The value its opener hands over, such as the tab or the question to show.
    /// </summary>
    public virtual void setExtraValue(int extraValue)
    {
    }

    public virtual void close()
    {
        SoundManager.PlaySound(_soundButton, 1f);
        closeWithoutSound();
    }

    public void closeWithoutSound()
    {
        this.gameObject.SetActive(false);
    }
}
