/*
 * Routes UI button clicks to the canvas and game controllers, with most handlers playing the click
 * sound first. The controllers are fetched from their singletons in Start, so the handlers only
 * work once Start has run.
 */
using UnityEngine;

public class EventClickController : MonoBehaviour {

    CanvasController CanvasDelegate;
    GameController GameDelegate;
    AudioController SoundDelegate;
    /// <summary>
    /// Static, so one counter is shared by every instance for the whole run. The twentieth call to
    /// OnClickForStats opens the stats panel, and later calls push the counter below zero, so the
    /// panel never opens from here again.
    /// </summary>
    static int CountStats = 20;

	void Start () {
        CanvasDelegate = CanvasController.Instance;
        GameDelegate = GameController.Instance;
        SoundDelegate = AudioController.Instance;
	}

    public void OnClickBack()
    {
        PlaySoundClick();
        CanvasDelegate.CloseCurrentPanel();
    }
    /// <summary>
    /// Options 1 to 4 buy entries 0 to 3 of Parameters.InAppPurchasesList, so the list needs at
    /// least four items.
    /// </summary>
    public void OnClickBuyOption1()
    {
        PlaySoundClick();
        GameDelegate.Purchase(Parameters.InAppPurchasesList[0]);
    }
    public void OnClickBuyOption2()
    {
        PlaySoundClick();
        GameDelegate.Purchase(Parameters.InAppPurchasesList[1]);
    }
    public void OnClickBuyOption3()
    {
        PlaySoundClick();
        GameDelegate.Purchase(Parameters.InAppPurchasesList[2]);
    }
    public void OnClickBuyOption4()
    {
        PlaySoundClick();
        GameDelegate.Purchase(Parameters.InAppPurchasesList[3]);
    }

    public void OnClickBuyStars()
    {
        PlaySoundClick();
        CanvasDelegate.OpenPanel(Panels.BuyStars);
    }
    public void OnClickObjects()
    {
        PlaySoundClick();
        CanvasDelegate.OpenPanel(Panels.Objects);
    }
    public void OnClickEndlessMode()
    {
        PlaySoundClick();
        // The menu is closed before the mode is switched, which also resumes the game through
        // ClosePanel.
        CanvasDelegate.ClosePanel(Panels.Menu);
        GameDelegate.SetCurrentGame(GameMode.Endless);
    }
    public void OnClickFreeStars()
    {
        PlaySoundClick();
        GameDelegate.RequestCurrency();
    }

    public void OnClickMenu()
    {
        PlaySoundClick();
        CanvasDelegate.ActionMenuClick();
    }

    public void OnClickPlay()
    {
        PlaySoundClick();
        GameDelegate.PlayGame();
    }

    public void OnClickTimeChallengeMode()
    {
        PlaySoundClick();
        CanvasDelegate.ClosePanel(Panels.Menu);
        GameDelegate.SetCurrentGame(GameMode.TimeChallenge);
    }

    public void OnClickPresent()
    {
        PlaySoundClick();
        CanvasDelegate.OpenPresent();
    }

    public void OnClickSetSound()
    {
        PlaySoundClick();
        CanvasDelegate.SetMute();
    }

    public void OnClickRestorePurchase()
    {
        PlaySoundClick();
        GameDelegate.RestorePurchase();
    }


    void PlaySoundClick()
    {
        SoundDelegate.PlayClickSound();
    }

    /// <summary>
    /// The number is passed unchanged to GameController as the chosen object index, and SetMachine
    /// does the same for the machine index.
    /// </summary>
    public void SetObject(int number)
    {
        PlaySoundClick();
        GameDelegate.SetCurrentObject(number);
    }
    public void SetMachine(int number)
    {
        PlaySoundClick();
        GameDelegate.SetCurrentMachine(number);
    }


    /// <summary>
    /// Unlike the other handlers, the two continue handlers play no click sound.
    /// </summary>
    public void OnClickPlayVideoForContinue()
    {
        GameDelegate.RequestCurrencyForContinue();
    }

    public void OnClickCancelContinue()
    {
        GameDelegate.CloseContinuePanel();
    }


    public void OnClickForStats()
    {
        CountStats--;
        if (CountStats == 0)
        {
            CanvasController.Instance.ShowStats();
        }
    }
}
