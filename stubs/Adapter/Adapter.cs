// Stand-in for the bridge to the phone's ad and in-app billing plugins, which can't run here. It
// keeps which ads are showing; a purchase always answers unpaid, and no diamonds come of it.
using UnityEngine;

public enum MESSAGE
{
    HIDE_ADMOB_BANNER,
    SHOW_ADMOB_BANNER,
    SHOW_ADMOB_MIDDLE,
    HIDE_ADMOB_MIDDLE,
    INAPP_PURCHASE
}

public class Adapter
{
    public static readonly Adapter Instance = new Adapter();

    public bool isBanner { get; private set; }
    public bool isMiddle { get; private set; }

    public void send(MESSAGE message)
    {
        send(message, 0);
    }

    public void send(MESSAGE message, int index)
    {
        switch (message)
        {
            case MESSAGE.HIDE_ADMOB_BANNER:
                isBanner = false;
                break;
            case MESSAGE.SHOW_ADMOB_BANNER:
                isBanner = true;
                break;
            case MESSAGE.SHOW_ADMOB_MIDDLE:
                isMiddle = true;
                break;
            case MESSAGE.HIDE_ADMOB_MIDDLE:
                isMiddle = false;
                break;
            case MESSAGE.INAPP_PURCHASE:
                Debug.Log(string.Format("purchase of product {0}: unpaid", index));
                break;
        }
    }
}
