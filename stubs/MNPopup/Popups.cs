// Stand-in for the native popups (MNPopup, MNRateUsPopup): Show prints the popup, which stays open
// until the player's user presses one of its buttons (Press) or dismisses it (Dismiss).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MNPopup
{
    public delegate void MNPopupAction();

    private string Title;
    private string Message;
    private List<KeyValuePair<string, MNPopupAction>> Actions = new List<KeyValuePair<string, MNPopupAction>>();
    private MNPopupAction OnDismiss;

    /// <summary>
    /// The popup on the screen, or null.
    /// </summary>
    public static MNPopup Current { get; private set; }

    public MNPopup(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public void AddAction(string title, MNPopupAction action)
    {
        Actions.Add(new KeyValuePair<string, MNPopupAction>(title, action));
    }

    public void AddDismissListener(MNPopupAction action)
    {
        OnDismiss = action;
    }

    public void Show()
    {
        Current = this;
        Console.WriteLine("[popup] " + this);
    }

    public override string ToString()
    {
        return Title + ": " + Message + " [" + string.Join("] [", Actions.Select(a => a.Key)) + "]";
    }

    /// <summary>
    /// Presses the open popup's button with this text; false when there is no such button.
    /// </summary>
    public static bool Press(string button)
    {
        MNPopup popup = Current;
        var action = popup == null ? null : popup.Actions.FirstOrDefault(a => a.Key == button).Value;
        if (action == null)
        {
            return false;
        }
        Current = null;
        action();
        return true;
    }

    public static bool Dismiss()
    {
        MNPopup popup = Current;
        Current = null;
        if (popup != null && popup.OnDismiss != null)
        {
            popup.OnDismiss();
        }
        return popup != null;
    }
}

public class MNRateUsPopup : MNPopup
{
    private string Rate, Decline, Remind;
    private string AndroidAppUrl;

    public MNRateUsPopup(string title, string message, string rate, string decline, string remind) : base(title, message)
    {
        Rate = rate;
        Decline = decline;
        Remind = remind;
    }

    public void SetAppleId(string appleId)
    {
    }

    public void SetAndroidAppUrl(string url)
    {
        AndroidAppUrl = url;
    }

    public void AddDeclineListener(MNPopupAction action)
    {
        AddAction(Decline, action);
    }

    public void AddRemindListener(MNPopupAction action)
    {
        AddAction(Remind, action);
    }

    /// <summary>
    /// The rate button opens the store page, then calls the listener.
    /// </summary>
    public void AddRateUsListener(MNPopupAction action)
    {
        AddAction(Rate, () =>
        {
            Application.OpenURL(AndroidAppUrl);
            action();
        });
    }
}
