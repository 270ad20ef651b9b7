using UnityEngine;

/// <summary>
/// Asks to confirm what the pause popup offers: extra value 0 goes to main, 1 retries the round.
/// </summary>
public class ChoicePopup : UIScreen
{
    private int _choice;

    public override void setExtraValue(int extraValue)
    {
        _choice = extraValue;
    }

    public void yes()
    {
        SoundManager.PlaySound(_soundButton, 1f);
        UIManager.Instance.closePopups();
        if (_choice == 0)
        {
            UIManager.Instance.closeScreen();
            Game.Instance.isIngame = false;
        }
        else
        {
            Game.Instance.reset();
        }
    }

    /// <summary>
    /// Back to the popup below.
    /// </summary>
    public void no()
    {
        close();
    }
}
