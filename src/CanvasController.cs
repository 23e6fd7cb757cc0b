/*
 * Drives the game's UI canvas: the menu, customize and buy-stars panels, the result and continue
 * panels, the score, star, life, combo, multiplier and speed displays, and the present and reward
 * animations. It is a persistent singleton reached through CanvasController.Instance. Opening a
 * panel through OpenPanel pauses the game and closing it through ClosePanel resumes it, with the
 * customize and buy-stars panels returning to whatever panel was open before them. Reward flows
 * are queued on DoOnMainThread.ExecuteOnMainThread and then run as coroutines that wait for an
 * animation, play a sound and add stars through GameController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// The panels the canvas opens over the game.
/// </summary>
public enum Panels { None, Menu, Objects, BuyStars }

public class CanvasController : MonoBehaviour {

    public static CanvasController Instance = null;

    /// <summary>
    /// Fetched in Start, so they are still null while Awake runs; the Awake path only touches UI
    /// elements and GameData.
    /// </summary>
    GameController GameDelegate;
    AudioController SoundDelegate; 

    public GameObject SpriteLife, Backround;
    public GameObject ResultPanel;
    public GameObject MenuPanel, CustomizePanel, BuyStarsPanel, ContinuePanel;
    public GameObject StatsPanel;
    public GameObject Watch;
    public Button MenuButton;
    public Button FreeStarsButton, ContinueButton;
    public GameObject PresentButton;
    public GameObject SoundButton;
    public Animator  RewardStarsForVideoAnimation;
    public Text ScoreText, BestScoreText,StarText, StarsMenuText, StarsMenuCustomizeText, LevelText,StatsText;
    public GameObject CountdownContinue;
    public GameObject LevelBarGameObject;
    public Image LevelBar, LevelBarIcon;
    public Animator StarsAnimator;
    public Animator RedScreen;
    public Animator CrashScreen;
    public Animator ComboAnimator;
    public Text ComboTextTitle;
    public Text ComboText;
    public Text MultiplierText;
    public Animator MultiplierAnimator;
    public GameObject ButtonMenuObjectsAlert;
    public GameObject ButtonObjectsAlert;
    public Image Speed;
    /// <summary>
    /// CurrentPanelOpen is None whenever no panel is open; PreviousPanelOpen is what OpenPanel
    /// found open before it switched, and it is reopened when Objects or BuyStars close.
    /// </summary>
    private Panels CurrentPanelOpen;
    private Panels PreviousPanelOpen;
    /// <summary>
    /// Guards OpenPresent so a second tap during the 1.5 second present animation adds no extra
    /// stars.
    /// </summary>
    private bool PresentOpened;

    void Start()
    {
        GameDelegate = GameController.Instance;
        SoundDelegate = AudioController.Instance;
        // Shows the muted or unmuted sound icon to match the saved setting; SetMute keeps the icon
        // in step afterwards.
        SoundButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(Parameters.ButtonsImageFolder + (GameData.Instance.IsMute ? Parameters.ButtonSoundMuteName : Parameters.ButtonSoundName));
    }

    void Awake() {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        CurrentPanelOpen = Panels.None;

        UpdateStars();
        AdaptScreen();

        // At start-up the result panel shows a score of 0 with the saved best score and level of
        // the current mode; a mode not listed here leaves the panel hidden.
        switch (GameData.Instance.CurrentMode)
        {
            case GameMode.Endless:
                OpenResultPanel(0, GameData.Instance.BestScoreEndlessMode, GameData.Instance.CurrentLevelEndlessMode, GameMode.Endless); break;
            case GameMode.TimeChallenge:
                OpenResultPanel(0, GameData.Instance.BestScoreTimeChallengeMode, GameData.Instance.CurrentLevelTimeChallenge, GameMode.TimeChallenge); break;

        }

    }

    public void ShowStats()
    {
        StatsPanel.SetActive(true);
        StartCoroutine(Stats());
    }

    IEnumerator Stats()
    {
        // Runs until the coroutine is stopped or the object is destroyed, refreshing every half
        // second; a deltaTime of 0.02 shows a rate of 50.
        while (true)
        {
            StatsText.text = "Rate: " + 1f / Time.deltaTime + "\nDelta Time: " + Time.deltaTime;
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void ActionMenuClick()
    {
        // The menu button toggles: with nothing open it opens the menu, otherwise it closes
        // whichever panel is open.
        switch (CurrentPanelOpen)
        {
            case Panels.None:
                OpenPanel(Panels.Menu); break;
            case Panels.Menu:
                ClosePanel(Panels.Menu); break;
            case Panels.Objects:
                ClosePanel(Panels.Objects); break;
            case Panels.BuyStars:
                ClosePanel(Panels.BuyStars); break;
        }
    }

    public void OpenPanel(Panels panel)
    {
        // Must be read before CloseAllPanels, which resets CurrentPanelOpen to None.
        PreviousPanelOpen = CurrentPanelOpen;
        CloseAllPanels();
        switch (panel)
        {
            case Panels.Menu:
                MenuPanel.GetComponent<Animator>().SetBool("Open", true);
                break;
            case Panels.Objects:
                // The present button is enabled on the very first visit, and afterwards only once
                // HourForNextPresent hours have passed since LastPresentDate.
                if (GameData.Instance.IsFirsTime)
                {
                    EnablePresentButton(true);
                    GameData.Instance.IsFirsTime = false;
                }
                else {
                    var lastPresentTime = GameData.Instance.LastPresentDate;
                    var nextPresent = lastPresentTime.AddHours(Parameters.HourForNextPresent);
                    EnablePresentButton(DateTime.Now >= nextPresent);
                }
                CustomizePanel.GetComponent<Animator>().SetBool("Open", true);
                break;
            case Panels.BuyStars:
                BuyStarsPanel.GetComponent<Animator>().SetBool("Open", true);
                break;
            // None returns before pausing, so reopening a previous panel of None leaves the game
            // running with nothing open.
            case Panels.None:
                return;
        }
        CurrentPanelOpen = panel;
        
        GameDelegate.PauseGame();
    }

    public void ClosePanel(Panels panel)
    {
        CurrentPanelOpen = Panels.None;
        GameDelegate.ContinueGame();
        switch (panel)
        {
            case Panels.Menu:               
                MenuPanel.GetComponent<Animator>().SetBool("Open", false);
                break;
            case Panels.Objects:
                CustomizePanel.GetComponent<Animator>().SetBool("Open", false);
                // Closing Objects or BuyStars reopens the panel recorded before them: going from
                // Menu into BuyStars and then closing BuyStars resumes the game, after which
                // OpenPanel(Menu) shows the menu and pauses it again.
                OpenPanel(PreviousPanelOpen);
                break;
            case Panels.BuyStars:
                BuyStarsPanel.GetComponent<Animator>().SetBool("Open", false);
                OpenPanel(PreviousPanelOpen);
                break;
        }
    }

    /// <summary>
    /// Also closes the continue panel, and leaves the game's pause state untouched.
    /// </summary>
    public void CloseAllPanels()
    {
        MenuPanel.GetComponent<Animator>().SetBool("Open", false);
        CustomizePanel.GetComponent<Animator>().SetBool("Open", false);
        BuyStarsPanel.GetComponent<Animator>().SetBool("Open", false);
        ContinuePanel.GetComponent<Animator>().SetBool("Open", false);
        CurrentPanelOpen = Panels.None;
    }

    public void CloseResultPanel()
    {
        ResultPanel.GetComponent<Animator>().SetBool("Appear", false);
    }

    public void OpenResultPanel(int latestPoints, int bestScore, int level,GameMode mode)
    {
        ResultPanel.GetComponent<Animator>().SetBool("Appear", true);
        UpdatePoints(latestPoints);
        BestScoreText.text = bestScore.ToString();
        // levelPoints is the progress within the current level. With PointsForLevel 100, level 3
        // and a total of 350, it is 50 and the bar fills to 0.5. A total below the level threshold
        // is clamped to 0, and an unlisted mode leaves the bar empty and the icon null.
        int levelPoints = 0;
        Sprite iconSprite = null;
        switch (mode)
        {
            case GameMode.Endless:
                levelPoints = GameData.Instance.TotalScoreEndless - Parameters.PointsForLevel * level;
                iconSprite = Resources.Load<Sprite>("Images/Others/Icon_endless");
                break;
            case GameMode.TimeChallenge:
                levelPoints = GameData.Instance.TotalScoreTimeChallenge - Parameters.PointsForLevel * level;
                iconSprite = Resources.Load<Sprite>("Images/Others/Icon_challenge");
                break;
            default:
                break;
        }
        levelPoints = levelPoints < 0 ? 0 : levelPoints;
        LevelBar.fillAmount = (float)levelPoints / Parameters.PointsForLevel;
        LevelText.text = "Level " + level.ToString();
        LevelBarIcon.sprite = iconSprite;
    }

    /// <summary>
    /// Expects at least three Image components in the button's hierarchy and uses indexes 0 and 2
    /// by their order. Selected shows the shadow at full scale with both alphas set to 1;
    /// unselected shrinks the shadow to zero and sets both alphas to 0.
    /// </summary>
    void SelectButtonShadow(GameObject button, bool selected)
    {
        if (!selected)
        {
            button.GetComponentsInChildren<Image>()[2].transform.localScale = new Vector3(0f, 0f, 0f);
        }
        else {
            button.GetComponentsInChildren<Image>()[2].transform.localScale = new Vector3(1f, 1f, 1f);
        }
        var colorBackGround = button.GetComponentsInChildren<Image>()[0].color;
        var colorShadow = button.GetComponentsInChildren<Image>()[2].color;
        colorBackGround.a = Convert.ToInt32(selected);
        colorShadow.a = Convert.ToInt32(selected);
        button.GetComponentsInChildren<Image>()[0].color = colorBackGround;
        button.GetComponentsInChildren<Image>()[2].color = colorShadow;
    }

    public void UpdatePoints(int points)
    {
        // Pads to four digits, so 42 shows 0042 and 12345 stays whole; any negative value shows
        // dashes.
        ScoreText.text = points >= 0 ? string.Format("{0:D4}", points) : "----";
    }

    public void UpdateStars()
    {
        // The same X-prefixed count goes to the in-game, menu and customize labels, so 15 stars
        // show X15.
        var numberConvert = "X" + GameData.Instance.Stars.ToString();
        StarText.text = numberConvert;
        StarsMenuText.text = numberConvert;
        StarsMenuCustomizeText.text = numberConvert;
         StarsAnimator.SetTrigger("Anim");
    }
    public void CloseCurrentPanel()
    {
        // With nothing open this calls ClosePanel(None), which only resumes the game.
        ClosePanel(CurrentPanelOpen);
    }

    public void EnablePresentButton(bool enable)
    {
        PresentButton.GetComponent<Button>().interactable = enable;
        if (enable)
        {
            PresentButton.GetComponent<Animator>().SetBool("Disable", false);
            PresentButton.GetComponent<Animator>().SetTrigger("Anim");
        }
        else {
            PresentButton.GetComponent<Animator>().SetBool("Disable", true);
        }
    }

    public void OpenPresent()
    {
        // PresentOpened is cleared only at the end of OpenPresentEnumerator, so taps are ignored
        // until the stars have been added.
        if (!PresentOpened) {
            PresentOpened = true;
            DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
            {
             StartCoroutine(OpenPresentEnumerator());
             });
            // Recorded when the present is queued rather than when the stars are added, so the
            // cool-down starts at the tap.
            GameData.Instance.LastPresentDate = DateTime.Now;
        }
    }

    public void SetSpriteLife(int lifes)
    {
        // The sprite is chosen by name, so 3 loads Images/Others/life_3 from Resources; a count
        // with no matching sprite gives a null sprite.
        SpriteLife.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Others/life_" + lifes);
    }

    public void ShowRedScreen()
    {
        // Rebind resets the animator so the flash replays from the start even if the previous one
        // is still running.
        RedScreen.Rebind();
        RedScreen.SetTrigger("Anim");
    }

    public void ShowCrashScreen()
    {
        CrashScreen.Rebind();
        CrashScreen.SetTrigger("Anim");
    }

    public void SetShowSpriteLife(bool show)
    {
        SpriteLife.SetActive(show);
    }

    IEnumerator OpenPresentEnumerator()
    {
        PresentButton.GetComponent<Animator>().SetTrigger("Open");
        yield return new WaitForSeconds(1.5f);
        SoundDelegate.PlayRewardSound();
        GameDelegate.AddStar(Parameters.PresentStars);
        EnablePresentButton(false);
        PresentOpened = false;
    }

    IEnumerator RewardStarsForVideo()
    {
        RewardStarsForVideoAnimation.SetTrigger("Anim");
        yield return new WaitForSeconds(1.5f);
        SoundDelegate.PlayRewardSound();
        GameDelegate.AddStar(Parameters.StarsForVideo);

        // Unlike the present reward, this path saves GameData right after adding the stars.
        GameData.Instance.SaveData();
    }

    public void SetMute()
    {
        // The new state is the opposite of the saved one; GameController applies it and the icon
        // follows.
        var setMute = !GameData.Instance.IsMute;
        GameDelegate.SetMute(setMute);
        SoundButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(Parameters.ButtonsImageFolder + (setMute ? Parameters.ButtonSoundMuteName : Parameters.ButtonSoundName));
    }

    public void RewardStars()
    {
        Debug.Log("GameLog - AddStars StartCourtine");
        // Starting the coroutine is deferred to the DoOnMainThread.ExecuteOnMainThread queue, as
        // in FreeStarsVideo and StarsForNewLevel, so nothing happens until that queue is
        // processed.
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
         {
             StartCoroutine(RewardStarsForVideo());
         });
    }

    public void FreeStarsVideo()
    {
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
         {
             StartCoroutine(FreeStarsButtonPressed());
         });
    }

    IEnumerator FreeStarsButtonPressed()
    {
        // Both the free-stars and continue buttons stay disabled for 15 seconds, so neither can be
        // pressed again during that time.
        FreeStarsButton.interactable = false;
        ContinueButton.interactable = false;
        yield return new WaitForSeconds(15);
        FreeStarsButton.interactable = true;
        ContinueButton.interactable = true;
    }

    public void StarsForNewLevel()
    {
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
         {
             StartCoroutine(NewLevelEnumerator());
         });
    }

    IEnumerator NewLevelEnumerator()
    {
        yield return new WaitForSeconds(.5f);
        // Any exception from the sound or the level-bar animator is swallowed, so a missing
        // component only skips the effect.
        try {
            SoundDelegate.PlayRewardSound();
            LevelBarGameObject.GetComponent<Animator>().SetTrigger("Anim");
        }
        catch (Exception) { }
    }

    public void AdaptScreen()
    {

    }

    public void SetWatchActive(bool active)
    {
        Watch.SetActive(active);
    }

    public void AnimCombo(int combo)
    {
        ComboTextTitle.text = Parameters.ComboWordTitle;
        ComboText.text = "x" + combo + " HITS";
        ComboAnimator.SetTrigger("Anim");
    }

    public void SetMultiplier(int multiplier)
    {
        MultiplierText.text = "x" + multiplier;
        // A multiplier of 1 only updates the text; any other value also plays the animation.
        if (multiplier != 1)
        {
            MultiplierAnimator.SetTrigger("Anim");
        }
    }

    public void SetSpeed(bool full = false, float speed = 0f)
    {
        if (full)
        {
            Speed.fillAmount = 1f;
        }
        else {
            // Speed is divided by 10, so 5 fills half the bar; full shows a full bar whatever the
            // speed.
            Speed.fillAmount = speed != 0f ? speed / 10f : 0f;
        }
    }

    public void ShowNewAlert(bool alert)
    {
        ButtonMenuObjectsAlert.SetActive(alert);
        ButtonObjectsAlert.SetActive(alert);
    }

    public void CloseContinuePanel()
    {
        ContinuePanel.GetComponent<Animator>().SetBool("Open", false);
    }

    public void OpenContinuePanel()
    {
        ContinuePanel.GetComponent<Animator>().SetBool("Open", true);
    }

    public void SetCountdownContinue(int value)
    {
        CountdownContinue.GetComponent<Text>().text = value.ToString();
    }

    public void SetActiveCountdownContinue(bool value)
    {
        CountdownContinue.SetActive(value);
    }
}
