/*
 * Runs the game as a persistent singleton. It creates the Endless or TimeChallenge mode, passes
 * each frame and each touch to it, and relays gameplay calls to the canvas, audio and machine
 * view. Awake picks the mode and starts service setup in InitGameConfig; Start then wires audio,
 * the machine, the object pool and the continue-panel watch. Rewarded-video results arrive in
 * OnRewardGranted, which reads three request flags set by the RequestCurrency methods to resume
 * the run, unlock machine 2 or grant stars. Purchases and restores update NoAds and stars in
 * GameData, which is saved on pause, on quit and after each purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Set by the first instance's Awake and kept across scene loads by DontDestroyOnLoad.
    /// </summary>
    public static GameController Instance = null;

    private CanvasController Canvas;
    private AudioController SoundDelegate;
    /// <summary>
    /// Set to true only by SetCurrentGame, PlayGame and ResetGame; ContinueGame does nothing until
    /// one of them has run.
    /// </summary>
    private bool IsStartGame;
    /// <summary>
    /// Each flag records why the pending rewarded video was requested, and OnRewardGranted reads
    /// them to choose the reward. Continue is checked before machine, so if both are set, only the
    /// continue is granted.
    /// </summary>
    private bool RequestContinueFromVideo;
    private bool RequestMachineFromVideo;
    private bool RequestStarsFromVideo;
    private WatchContinuePanelController _watchContinueController;

    public BaseGameMode CurrentGameMode { get; set; }

    // Use this for initialization
    void Start() {
        // With vSync off, targetFrameRate is what caps the game at 60 frames per second.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        SoundDelegate = AudioController.Instance;
        // -1 makes SetMachine draw the machine currently stored in GameData.
        MachineController.Machine.SetMachine(-1);

        ObjectContainer.Objects.Init();

        // Needs Canvas, which Awake sets; Awake runs before Start, so it is ready here.
        ChekNewObjectsToInitGame();

        IsStartGame = false;
        RequestContinueFromVideo = false;
        RequestMachineFromVideo = false;
        RequestStarsFromVideo = false;

        SetFirebaseDefautlValues();

        // When the continue panel's watch finishes, the handler closes the panel and ends the run
        // through CloseContinuePanel.
        _watchContinueController = FindObjectOfType<WatchContinuePanelController>();
        _watchContinueController.WatchFinishEvent += 
            new WatchFinishEventHandler(_watchContinueController_WatchFinishEvent);
    }

    private void _watchContinueController_WatchFinishEvent(object sender, System.EventArgs e)
    {
        CloseContinuePanel();
    }

    /// <summary>
    /// The first instance becomes Instance. A second one destroys its own object and stops there,
    /// so it starts no mode and listens to no service.
    /// </summary>
    void Awake() {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
      
        DontDestroyOnLoad(gameObject);

        Canvas = GetComponentInParent<CanvasController>();

        // Only these two modes create a game mode; Init is then called on the one chosen, and
        // later calls all go through CurrentGameMode.
        switch (GameData.Instance.CurrentMode) {
            case GameMode.Endless:
                CurrentGameMode = new EndlessMode();
                break;
            case GameMode.TimeChallenge:
                CurrentGameMode = new TimeChallengeMode();
                break;
        }

        CurrentGameMode.Init();

        SetMute(GameData.Instance.IsMute);

        // Every call in InitGameConfig runs before its single yield, so all setup happens in this
        // frame's call to StartCoroutine.
        StartCoroutine(InitGameConfig());
    }

    private IEnumerator InitGameConfig() {
        GameConfig.Game.Start();
        GameConfig.Game.EnablePurchase(Parameters.InAppPurchasesList);

        GameConfig.Game.OnReciveNotificationRewarded += OnReciveNotificationRewarded_event;
        GameConfig.Game.OnReciveNotificationRateUs += OnReciveNotificationRateUs_event;

        // Passes true to show the banner, and false when the player has bought NoAds.
        AdsManager.Build.RequestBanner(!GameData.Instance.NoAds);
        AdsManager.Build.OnRewardGrantedEvent += new OnRewardGrantedEventHandler(
            OnRewardGranted);

        Purchaser.Build.OnLoading += new EventHandler(OnLoadingPurchase);
        Purchaser.Build.OnRestorePruchase += new EventHandler(OnRestorePurchase);
        Purchaser.Build.OnProcessPurchase += new EventHandler(OnProcessPurchase);

        // Custom ads are requested only once either mode's total score is above 10, and never with
        // NoAds.
        if (GameData.Instance.TotalScoreEndless > 10  || GameData.Instance.TotalScoreTimeChallenge > 10) {
            if (!GameData.Instance.NoAds) {
                AdsManager.Build.RequestCustomAds();
            }
        }

        yield return null;

    }

    void Update () {

        GameConfig.Game.Update();

        CurrentGameMode.Update();

        // Touches are ignored while the mode is paused or over, so objects can't be broken on the
        // continue or results screens.
        if (!CurrentGameMode.IsPause && !CurrentGameMode.IsGameOver) {
            //Touch Event Controller (Android)
            MultiTouchController();
        }
    }

    void OnApplicationQuit() {
        GameData.Instance.SaveData();
    }

    /// <summary>
    /// Unity calls this on both pausing and resuming, so data is saved in both cases.
    /// </summary>
    void OnApplicationPause(bool pause) {
        GameData.Instance.SaveData();
    }

    #region NOTIFICATIONS

    private void OnReciveNotificationRewarded_event(object sender, EventArgs arg) {

        // The notification passes its star count as the sender, boxed as an int.
        AddStar((int)sender);
    }

    private void OnReciveNotificationRateUs_event(object sender, EventArgs arg) {
        
        // The first two actions do nothing; only the third sets NotShowRateUs.
        MessageManager.Build.ShowRate(
        new MNPopup.MNPopupAction(() => { }),
        new MNPopup.MNPopupAction(() => { }),
        new MNPopup.MNPopupAction(NotShowRateUs));
    }
    #endregion

    void MultiTouchController() {
        if (Input.touchCount > 0) {
            foreach (Touch touch in Input.touches) {
                if (touch.phase == TouchPhase.Began) {

                    // The Vector2 conversion drops z, so the ray starts on the 2D plane.
                    Vector2 TouchCoords = Camera.main.ScreenToWorldPoint(touch.position);
                    // A zero direction makes the raycast test only the collider under the touch
                    // point.
                    RaycastHit2D hit = Physics2D.Raycast(TouchCoords, Vector2.zero);

                    if (hit.collider != null) {
                        // The tag chooses the component; a hit with any other tag does nothing.
                        if (hit.collider.gameObject.tag == "Object") {
                            hit.collider.gameObject.GetComponent<ObjectController>().Break();
                        } else if (hit.collider.gameObject.tag == "Bomb") {
                            hit.collider.gameObject.GetComponent<BombController>().Break();
                        }
                    }
                }
            }
        }
    }

    #region ADVERTISING
    private void OnRewardGranted(object sender, EventArgs e) {
        // The ads manager passes the outcome as the sender.
        switch ((AdsManager.RewardState) sender) {
            //El videos se vio en su totalidad
            case AdsManager.RewardState.Correct:

                if (RequestContinueFromVideo) {
                    // Queued on DoOnMainThread so that StartCoroutine is called from Unity's main
                    // thread.
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                    {
                        StartCoroutine(CountdownCountinueEnumerator());
                    });
                } else if (RequestMachineFromVideo) {
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                    {
                        StartCoroutine(UpdateMachineEnumerator());
                    });
                } else {
                    // Any completed video that was not for a continue or a machine grants stars,
                    // whether or not RequestStarsFromVideo is set.
                    Canvas.RewardStars();
                }
                break;
            //El videos se cerro con el boton omitir
            case AdsManager.RewardState.Canceled:
                break;
            //No hay videos disponibles
            case AdsManager.RewardState.Fail:
                // With no video available, a requested continue is still granted; a failed machine
                // request gets no reward and no message.
                if (RequestContinueFromVideo) {
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                    {
                        StartCoroutine(CountdownCountinueEnumerator());
                    });
                } else if (RequestStarsFromVideo) {
                    MessageManager.Build.ShowMessage(
                    "Sorry!",
                    "We have no available videos at the moment. Please try later.",
                    "Ok",
                    null);
                }
                break;
        }

        // The video has answered its request, so a later video cannot reward it.
        RequestContinueFromVideo = false;
        RequestMachineFromVideo = false;

    }
    #endregion

    #region PURCHASES
    private void OnLoadingPurchase(object sender, EventArgs e) {
        Loading((bool)sender);
    }

    private void OnRestorePurchase(object sender, EventArgs e) {
        NotifyRestorePurchase();
    }

    private void OnProcessPurchase(object sender, EventArgs e) {
        InAppPurchases Purchase = (InAppPurchases)sender;
        Debug.Log("GameLog - Purchase " + Purchase.Id);
        // The product at index 3 of InAppPurchasesList turns on NoAds; every other product adds
        // its PurchaseAmount as stars.
        if (Purchase.Id == Parameters.InAppPurchasesList[3].Id) {
            Debug.Log("GameLog - Buy NoAds");
            GameData.Instance.NoAds = true;
            // Redraws the current machine, which now uses the noads background and gear position.
            MachineController.Machine.SetMachine(-1);
            AdsManager.Build.RequestBanner(false);
        } else {
            AddStar((int)Purchase.PurchaseAmount);
        }

        GameData.Instance.SaveData();

    }
    #endregion

    private void SetFirebaseDefautlValues() {
        Dictionary<string, System.Object> defaultDictionary = new Dictionary<string, object>();
        // Defaults are strings, used when no remote value is available.
        defaultDictionary.Add(Parameters.GameoversBeforeAdsKey, "10");
        defaultDictionary.Add(Parameters.MinScoreToaddGameoverAdsKey, "10");
        defaultDictionary.Add(Parameters.LevelForRateUsKey, "10");

        GameConfig.Game.AddFirebaseDefaultValues(defaultDictionary);
    }

    #region METHODS
    public void AddStar(int stars) {
        SoundDelegate.PlayStarSound();

        // There is no cap here, so a large star amount can overflow Stars.
        GameData.Instance.Stars += stars;

        Canvas.UpdateStars();

        Debug.Log("GameLog - AddStars");
    }

    public void GameOver() {

        MachineController.Machine.StopSound();

        CurrentGameMode.GameOver();

        AdsManager.Build.RequestBanner(!GameData.Instance.NoAds);

        // Clearing these stops a video that finishes after the game ends from starting a countdown
        // or unlocking a machine.
        RequestContinueFromVideo = false;
        RequestMachineFromVideo = false;
    }

    public void HidenResults() {

        Canvas.CloseResultPanel();
        MachineController.Machine.StartSound();
    }

    public void PauseGame() {
        CurrentGameMode.PauseGame();
        MachineController.Machine.StopSound();
    }

    public void RequestCurrency() {
        Canvas.FreeStarsVideo();
        RequestStarsFromVideo = true;
        AdsManager.Build.RequestCurrency();
    }

    public void RequestInterstitial() {
        if (!GameData.Instance.NoAds) {
            AdsManager.Build.RequestInterstitial();
        }
    }

    public void SetCurrentGame(GameMode mode) {
        // The old mode clears its game before it is replaced.
        ClearGame();
        switch (mode) {
            case GameMode.TimeChallenge:
                CurrentGameMode = new TimeChallengeMode();
                break;
            case GameMode.Endless:
                CurrentGameMode = new EndlessMode();
                break;
        }

        CurrentGameMode.Init();
        CurrentGameMode.StartGame();

        IsStartGame = true;
    }

    public void SetMute(bool mute) {
        AudioListener.volume = mute ? 0 : 1;
        GameData.Instance.IsMute = mute;
    }

    public void ShowResults(int latestPoints, int bestScore, int level, GameMode mode) {
        Canvas.OpenResultPanel(latestPoints, bestScore, level, mode);
        MachineController.Machine.StopSound();
    }

    public void StartGame() {
        CurrentGameMode.StartGame();

        RequestContinueFromVideo = false;
        RequestMachineFromVideo = false;
        RequestStarsFromVideo = false;

    }

    public void BreakObject() {
        CurrentGameMode.AddPoint();
    }

    public void ContinueGame() {
        // Before any game has started there is no run to resume, so neither the mode nor the sound
        // is touched.
        if (IsStartGame) {

            CurrentGameMode.ContinueGame(false);

            MachineController.Machine.StartSound();
        }
    }

    public void ClearGame() {
        CurrentGameMode.ClearGame();
    }

    public void PlayGame() {
        MachineController.Machine.StartSound();
        CurrentGameMode.Init();
        CurrentGameMode.StartGame();
        IsStartGame = true;
    }

    /// <summary>
    /// Stops the machine sound; callers that want sound run PlayGame afterwards.
    /// </summary>
    private void ResetGame() {
        ClearGame();
        CurrentGameMode.Init();
        CurrentGameMode.StartGame();
        IsStartGame = true;
        MachineController.Machine.StopSound();
    }

    public void UpdateCurrentPoints(int points) {
        Canvas.UpdatePoints(points);
    }

    public void Purchase(InAppPurchases consumable) {
        Purchaser.Build.Buy(consumable);
    }
    public void RestorePurchase() {
        Purchaser.Build.RestorePurchases();
    }

    public void NotifyRestorePurchase() {
        // Can also set NoAds to false if the restore does not report product 3 as bought.
        GameData.Instance.NoAds = Purchaser.Build.IsPurchase(Parameters.InAppPurchasesList[3]);

        if (GameData.Instance.NoAds) {
            AdsManager.Build.RequestBanner(false);
            MachineController.Machine.SetMachine(-1);
        }
    }

    public void StarsForNewLevel() {
        Canvas.StarsForNewLevel();
        AddStar(Parameters.StarsForLevel);
    }

    public void Loading(bool load) {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        if (load) {
            Handheld.StartActivityIndicator();
        } else {
            Handheld.StopActivityIndicator();
        }
    }

    public void TouchBomb() {
        CurrentGameMode.TouchBomb();
    }

    public void SetSpriteLife(int lifes) {
        Canvas.SetSpriteLife(lifes);
    }

    public void SetShowSpriteLife(bool show) {
        Canvas.SetShowSpriteLife(show);
    }

    public void ShowRedScreen() {
        SoundDelegate.PlayAlarmSound();
        Canvas.ShowRedScreen();
    }

    public void LoseBall() {
        CurrentGameMode.LoseBall();
    }

    public void ShowCrashScreen() {
        Canvas.ShowCrashScreen();
    }

    public void SetWatchActive(bool active) {
        Canvas.SetWatchActive(active);
    }

    public void AnimCombo(int combo) {
        Canvas.AnimCombo(combo);
        SoundDelegate.PlayWinComboSound();
    }

    public void SetMultiplier(int multiplier) {
        Canvas.SetMultiplier(multiplier);
    }

    public void SetSpeed(bool full = false, float speed = 0) {
        // The speed-up sound plays only when a speed is given; a call with the defaults just
        // updates the canvas.
        if (speed != 0) {
            SoundDelegate.PlayUpSpeedSound();
        }
        Canvas.SetSpeed(full, speed);
    }

    public void SetCurrentObject(int number) {
        Object newObject = GameData.Instance.GetObject(number);

        // An unlocked object is selected at once. A locked one with a nonzero star cost is bought
        // if the player can afford it, or else the BuyStars panel opens. A locked object with no
        // Target or a zero cost does nothing.
        if (newObject.Unlock) {
            newObject.IsNew = false;
            GameData.Instance.CurrentObject = newObject;
            GameData.Instance.UpdateObject(newObject);
            ObjectContainer.Objects.SetNewObject(newObject);

            Canvas.CloseAllPanels();
            NotifyItemsObjects();
            // ResetGame stops the machine sound, and PlayGame starts it again and restarts the
            // mode.
            ResetGame();
            PlayGame();
        } else if (newObject.Target != null) {
            // Example: with 50 stars and a cost of 30, the player keeps 20 and the object is
            // unlocked and selected; with 20 stars the BuyStars panel opens.
            if (newObject.Target.Stars != 0 && GameData.Instance.Stars >= newObject.Target.Stars) {
                GameData.Instance.Stars -= newObject.Target.Stars;
                Canvas.UpdateStars();

                newObject.IsNew = false;
                newObject.Unlock = true;
                GameData.Instance.CurrentObject = newObject;
                GameData.Instance.UpdateObject(newObject);
                ObjectContainer.Objects.SetNewObject(newObject);

                Canvas.CloseAllPanels();
                NotifyItemsObjects();
                ResetGame();
                PlayGame();
            } else if(newObject.Target.Stars != 0) {
                Canvas.OpenPanel(Panels.BuyStars);
            }
        }

        
    }

    public void SetCurrentMachine(int number) {

        Machine newMachine = GameData.Instance.GetMachine(number);

        if (newMachine.Unlock) {
            newMachine.IsNew = false;
            GameData.Instance.CurrentMachine = newMachine;
            GameData.Instance.UpdateMachine(newMachine);
            MachineController.Machine.SetMachine();

            Canvas.CloseAllPanels();
            NotifyItemsMachines();
            ResetGame();
            PlayGame();
        } else if (newMachine.Target != null) {
            if (newMachine.Target.Stars != 0 && GameData.Instance.Stars >= newMachine.Target.Stars) {
                GameData.Instance.Stars -= newMachine.Target.Stars;
                Canvas.UpdateStars();

                newMachine.IsNew = false;
                newMachine.Unlock = true;
                GameData.Instance.CurrentMachine = newMachine;
                GameData.Instance.UpdateMachine(newMachine);
                MachineController.Machine.SetMachine();

                Canvas.CloseAllPanels();
                NotifyItemsMachines();
                ResetGame();
                PlayGame();
            } else if(newMachine.Target.Stars != 0){
                Canvas.OpenPanel(Panels.BuyStars);
            }
        }else if(newMachine.Number == 2) {
            RequestCurrencyForMachine();
        }
    }

    public void CheckTargets() {
        List<Object> Objects = GameData.Instance.ObjectList;
        List<Machine> Machines = GameData.Instance.MachineList;
        bool hasNewItems = false;

        foreach (Object o in Objects) {
            if (o.Target != null) {
                bool unlock = o.Unlock;
                // Once unlocked, an item stays unlocked; otherwise its target is checked against
                // both modes' current levels.
                o.Unlock = o.Unlock ? true :
                    o.Target.MeetObjetives(
                        0, 
                        GameData.Instance.CurrentLevelEndlessMode,
                        GameData.Instance.CurrentLevelTimeChallenge);
                // IsNew turns on only when this pass unlocks the item, and it is never turned off
                // here.
                o.IsNew = o.IsNew ? true : (o.Unlock && !unlock);
                // Once one item is new, hasNewItems stays true for the rest of both loops.
                hasNewItems = !hasNewItems ? o.IsNew : hasNewItems;
            }
        }

        foreach (Machine m in Machines) {
            if (m.Target != null) {
                bool unlock = m.Unlock;
                m.Unlock = m.Unlock ? true :
                    m.Target.MeetObjetives(
                        0,
                        GameData.Instance.CurrentLevelEndlessMode,
                        GameData.Instance.CurrentLevelTimeChallenge);
                m.IsNew = m.IsNew ? true : (m.Unlock && !unlock);
                hasNewItems = !hasNewItems ? m.IsNew : hasNewItems;
            }
        }

        Canvas.ShowNewAlert(hasNewItems);

        // The items were changed in place; assigning the lists back goes through GameData's
        // setters.
        GameData.Instance.ObjectList = Objects;
        GameData.Instance.MachineList = Machines;

        NotifyItemsObjects();
        NotifyItemsMachines();
    }

    private void NotifyItemsObjects() {
        // Only active GameObjects are found by tag, so hidden list items refresh in their own
        // Start.
        GameObject[] items =  GameObject.FindGameObjectsWithTag("ItemObject");
        foreach (GameObject i in items) {
            i.GetComponent<ItemObjectController>().SetGraphics();
        }
    }

    private void NotifyItemsMachines() {
        GameObject[] items = GameObject.FindGameObjectsWithTag("ItemMachine");
        foreach (GameObject i in items) {
            i.GetComponent<ItemMachineController>().SetGraphics();
        }
    }

    private void ChekNewObjectsToInitGame() {
        Canvas.ShowNewAlert(GameData.Instance.HasNewObjects());
    }

    public void RequestRateUs(int level) {
        if (!GameData.Instance.NotShowRateUs) {
            // IntentsRateUs of 0 means no threshold yet. The first call only sets one, and later
            // calls show the popup when the level reaches LevelForRateUs times IntentsRateUs.
            if (GameData.Instance.IntentsRateUs != 0) {
                if (level >= (Parameters.LevelForRateUs * GameData.Instance.IntentsRateUs)) {
                    MessageManager.Build.ShowRate(
                       new MNPopup.MNPopupAction(NotShowRateUs),
                       new MNPopup.MNPopupAction(Later),
                       new MNPopup.MNPopupAction(NotShowRateUs));
                }
            } else {
                // Example: if LevelForRateUs were 10 and the level 25, IntentsRateUs becomes 3, so
                // the popup first appears at level 30.
                GameData.Instance.IntentsRateUs = level >= 1 ? (level / Parameters.LevelForRateUs) + 1 : 1;
            }
        }
    }

    private void NotShowRateUs() {
        GameData.Instance.NotShowRateUs = true;
    }

    private void Later() {
        // Moves the next prompt up by one LevelForRateUs step, e.g. from 30 to 40 with a step of
        // 10.
        GameData.Instance.IntentsRateUs++;
    }

    public void ShowContinuePanel() {
        Canvas.OpenContinuePanel();

        PauseGame();

        // If the watch finishes before the player chooses, its event ends the game through
        // CloseContinuePanel.
        _watchContinueController.StartWatch();
    }

    public void CloseContinuePanel() {
        Canvas.CloseContinuePanel();
        // Ends the run on the mode directly, so the sound, banner and request flags that GameOver
        // handles are left unchanged.
        CurrentGameMode.GameOver();

        _watchContinueController.ResetWatch();
    }

    public void RequestCurrencyForContinue() {
        Canvas.FreeStarsVideo();
        RequestContinueFromVideo = true;
        AdsManager.Build.RequestCurrency();

        // The watch is reset after the request, so its finish event does not close the panel while
        // the video plays.
        _watchContinueController.ResetWatch();
    }

    public void RequestCurrencyForMachine() {
        Canvas.FreeStarsVideo();
        RequestMachineFromVideo = true;
        AdsManager.Build.RequestCurrency();
    }

    #endregion

    #region ENUMERATORS

    private IEnumerator CountdownCountinueEnumerator() {
        RequestContinueFromVideo = false;
        Canvas.CloseContinuePanel();

        CurrentGameMode.PauseGame();

        Canvas.SetActiveCountdownContinue(true);

        // Shows 3, 2, 1, each with a sound and a one-second wait, so the run resumes about three
        // seconds after the video.
        Canvas.SetCountdownContinue(3);
        SoundDelegate.PlayUpSpeedSound();
        yield return new WaitForSeconds(1);

        Canvas.SetCountdownContinue(2);
        SoundDelegate.PlayUpSpeedSound();
        yield return new WaitForSeconds(1);

        Canvas.SetCountdownContinue(1);
        SoundDelegate.PlayUpSpeedSound();
        yield return new WaitForSeconds(1);

        Canvas.SetActiveCountdownContinue(false);

        // true tells the mode that this continue comes from the video countdown; ContinueGame
        // passes false.
        CurrentGameMode.ContinueGame(true);
    }

    private IEnumerator UpdateMachineEnumerator()
    {
        // Unlocks machine 2 and refreshes the list, but does not select it.
        RequestMachineFromVideo = false;

        Machine newMachine = GameData.Instance.GetMachine(2);
        newMachine.Unlock = true;
        GameData.Instance.UpdateMachine(newMachine);
        NotifyItemsMachines();

        yield return null;
    }
    #endregion

}
