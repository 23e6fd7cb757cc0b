/*
 * Lazily created single instance that builds popups: a rate-us dialog pointing at the store links
 * from Constants, and a one-button message.
 */
using UnityEngine;

public class MessageManager
{
    private static MessageManager _instance;

    public static MessageManager Build
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MessageManager();
            }
            return _instance;
        }
    }


    public void ShowRate(MNPopup.MNPopupAction ActionDecline, MNPopup.MNPopupAction ActionRemind, MNPopup.MNPopupAction ActionRateUs)
    {
        MNRateUsPopup popup = new MNRateUsPopup("Rate Us", "Did you like this Game? Please Rate Us!!!", "Rate Us", "No, Thanks","Later");
        popup.SetAppleId(Constants.iOS_Rate_Url);
        popup.SetAndroidAppUrl(Constants.Android_Rate_Url);
        popup.AddDeclineListener(ActionDecline);
        popup.AddRemindListener(ActionRemind);
        popup.AddRateUsListener(ActionRateUs);
        // Dismissing the dialog runs the remind callback, so a dismissal counts the same as Later.
        popup.AddDismissListener(ActionRemind);
        popup.Show();
    }

    public void ShowMessage(string title, string description,string buttonText, MNPopup.MNPopupAction actionToClose =null)
    {
        MNPopup popup = new MNPopup(title, description);
        // A null callback is replaced by an empty delegate, for both the button and dismissal, so
        // callers may omit it.
        popup.AddAction(buttonText, actionToClose==null?delegate () { }:actionToClose);
        popup.AddDismissListener(actionToClose == null ? delegate () { } : actionToClose);        
        popup.Show();
    }
}
