/*
 * Plays the game end to end, one scenario per test, and checks what the player would see and what
 * gets saved. Each body runs inside Isolated.Run, so singletons such as GameData.Instance and
 * static flags such as BannerView.IsShowing start fresh, even between two runs in one test. A
 * Launch starts the scene, optionally after a prepare callback that seeds GameData or remote
 * config first. The test then drives it with text commands through Run, waits on conditions with
 * Until, and reads the canvas, GameData and the Printed log. Saved state is checked by building a
 * new GameData, which reads the save file that Save also writes.
 */
using Firebase.RemoteConfig;
using GoogleMobileAds.Api;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game (../shared/JOBS.md), through the player's scene, commands and frames.
/// </summary>
public class JobTests
{
    [Fact]
    public void Launch_ShowsTheSavedModeAndStartsTheServices()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // Sprite names identify which art was chosen: Resources.Load<Sprite> returns a
                // blank sprite named after its path when no art exists.
                CanvasController canvas = Launch.Canvas;
                Assert.True(Launch.ResultsShown);
                // The score shows as four zero-padded digits, and stars as "X" plus the count. A
                // fresh save starts with 100 stars, object 21 and machine 0.
                Assert.Equal("0000", canvas.ScoreText.text);
                Assert.Equal("X100", canvas.StarText.text);
                Assert.Equal(21, GameData.Instance.CurrentObject.Number);
                Assert.Equal(0, GameData.Instance.CurrentMachine.Number);
                Assert.Equal("Images/Machines/machine_background_0", MachineController.Machine.BackgroundImage.sprite.name);
                Assert.Equal("Images/Machines/machine_score_0", MachineController.Machine.Score.sprite.name);
                Assert.Equal(0xDF / 255f, MachineController.Machine.ConveyorColor.color.g);
                // The remote-config default for the rate-us level is already in place once the
                // constructor returns, before any frame is waited.
                Assert.Equal("10", FirebaseRemoteConfig.GetValue(Parameters.LevelForRateUsKey).StringValue);
                Assert.Contains("[store] ready", game.Printed());
                // The banner appears only after about a second of frames, so the check needs the
                // wait first.
                game.Run("wait 1.1");
                Assert.True(BannerView.IsShowing);
            }
        });
        Isolated.Run(() =>
        {
            // The prepare callback runs before the game starts, so the scene opens already in
            // time-challenge mode with no ads.
            using (var game = new Launch(prepare: l =>
            {
                GameData.Instance.CurrentMode = GameMode.TimeChallenge;
                GameData.Instance.BestScoreTimeChallengeMode = 42;
                GameData.Instance.TotalScoreTimeChallenge = 750;
                GameData.Instance.CurrentLevelTimeChallenge = 1;
                GameData.Instance.NoAds = true;
            }))
            {
                Assert.Equal("42", Launch.Canvas.BestScoreText.text);
                Assert.Equal("Level 1", Launch.Canvas.LevelText.text);
                // A total of 750 at level 1 is expected to fill the level bar halfway.
                Assert.Equal(0.5f, Launch.Canvas.LevelBar.fillAmount);
                Assert.Equal("Images/Others/Icon_challenge", Launch.Canvas.LevelBarIcon.sprite.name);
                game.Run("wait 1.1");
                // With NoAds set, the same 1.1-second wait that shows the banner on a fresh save
                // leaves it hidden.
                Assert.False(BannerView.IsShowing);
            }
        });
    }

    [Fact]
    public void Endless_TapsScoreAndLostLivesEndTheRun()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                CanvasController canvas = Launch.Canvas;
                game.Run("click OnClickPlay");
                // Ten taps move the score from 0 to "0010" and the stars from 100 to 101. They
                // fire the combo trigger once and fill the speed bar to 0.1, compared to three
                // decimals.
                game.TapObjects(10);
                Assert.Equal("0010", canvas.ScoreText.text);
                Assert.Equal(101, GameData.Instance.Stars);
                Assert.Equal(1, canvas.ComboAnimator.GetTrigger("Anim"));
                Assert.Equal(0.1f, canvas.Speed.fillAmount, 3);

                // One bomb drops the life sprite from life_3 to life_2 and plays the crash
                // animation. The score is recorded here because later misses end the run with no
                // further taps.
                game.Tap(game.Bomb());
                Assert.Equal("Images/Others/life_2", Launch.Sprite(canvas.SpriteLife.GetComponent<Image>()));
                Assert.Equal(1, canvas.CrashScreen.GetTrigger("Anim"));
                int score = Launch.Mode.LatestScore;

                // Lives run out while the test waits, so by the time the continue panel opens the
                // sprite shows life_0.
                game.Until(() => Launch.IsOpen(canvas.ContinuePanel));
                Assert.Equal(1, canvas.RedScreen.GetTrigger("Anim"));
                Assert.Equal("Images/Others/life_0", Launch.Sprite(canvas.SpriteLife.GetComponent<Image>()));
                game.Run("click OnClickCancelContinue");
                Assert.True(Launch.ResultsShown);
                // The results screen shows the score padded to four digits but the best score
                // unpadded. For example, a score of 11 appears as "0011" and "11", and the level
                // bar fills to 11 / 500 = 0.022.
                Assert.Equal(score.ToString("D4"), canvas.ScoreText.text);
                Assert.Equal(score.ToString(), canvas.BestScoreText.text);
                Assert.Equal(score / 500f, canvas.LevelBar.fillAmount, 3);
                // A new GameData reads back the save file, so this confirms the game over was
                // written to disk, not just held in memory.
                var saved = new GameData();
                Assert.Equal(score, saved.BestScoreEndlessMode);
                Assert.Equal(score, saved.TotalScoreEndless);
                Assert.Equal(GameData.Instance.Stars, saved.Stars);
            }
        });
    }

    [Fact]
    public void Continue_TheVideoGivesACountdownAndFullLives()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                CanvasController canvas = Launch.Canvas;
                game.Run("click OnClickPlay");
                // Eleven taps and then no more input let the run reach the continue panel. The
                // game pauses there and does not show results yet.
                game.TapObjects(11);
                game.Until(() => Launch.IsOpen(canvas.ContinuePanel));
                Assert.True(Launch.Mode.IsPause);
                Assert.False(Launch.ResultsShown);

                // The short wait lets the rewarded-video callback close the panel and start a
                // three-second countdown: "3" at first, "1" two seconds later, then gone one
                // second after that.
                game.Run("click OnClickPlayVideoForContinue", "wait 0.1");
                Assert.False(Launch.IsOpen(canvas.ContinuePanel));
                Assert.True(canvas.CountdownContinue.activeSelf);
                Assert.Equal("3", canvas.CountdownContinue.GetComponent<Text>().text);
                game.Run("wait 2");
                Assert.Equal("1", canvas.CountdownContinue.GetComponent<Text>().text);
                game.Run("wait 1");
                Assert.False(canvas.CountdownContinue.activeSelf);
                Assert.False(Launch.Mode.IsPause);
                // The continue restores all three lives and keeps the score of 11, which becomes
                // the best score when this run ends.
                Assert.Equal("Images/Others/life_3", Launch.Sprite(canvas.SpriteLife.GetComponent<Image>()));
                Assert.Equal("0011", canvas.ScoreText.text);

                game.Until(() => Launch.Mode.IsGameOver);
                Assert.True(Launch.ResultsShown);
                Assert.Equal("11", canvas.BestScoreText.text);
            }
        });
    }

    /// <summary>
    /// The same run ends the same way whether the player cancels or simply lets the continue panel
    /// time out.
    /// </summary>
    [Theory]
    [InlineData("click OnClickCancelContinue")]
    [InlineData("wait 10.1")]
    public void Continue_CancelOrTimeOutEndsTheRun(string command)
    {
        // The command parameter is captured by the lambda, and Isolated copies it into the fresh
        // load before running the body.
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                game.Run("click OnClickPlay");
                game.TapObjects(11);
                game.Until(() => Launch.IsOpen(Launch.Canvas.ContinuePanel));
                // At 9.9 seconds the panel must still be open. The timeout case then waits a
                // further 10.1 seconds, 20 in all, so the timeout falls somewhere in between.
                game.Run("wait 9.9");
                Assert.False(Launch.Mode.IsGameOver);
                game.Run(command);
                Assert.False(Launch.IsOpen(Launch.Canvas.ContinuePanel));
                Assert.True(Launch.Mode.IsGameOver);
                Assert.True(Launch.ResultsShown);
                // The 11 taps from the run are saved as the endless best score.
                Assert.Equal(11, new GameData().BestScoreEndlessMode);
            }
        });
    }

    [Fact]
    public void TimeChallenge_TheFullWatchEndsTheRunWithTheAlarm()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                CanvasController canvas = Launch.Canvas;
                game.Run("click OnClickMenu", "click OnClickTimeChallengeMode");
                // Time.time marks the start of the challenge, so the 18-second check below
                // measures only the challenge itself.
                float start = Time.time;
                Assert.IsType<TimeChallengeMode>(Launch.Mode);
                Assert.True(canvas.Watch.activeSelf);
                Assert.False(canvas.SpriteLife.activeSelf);
                Image watch = canvas.Watch.GetComponent<Image>();
                BombController bomb = game.Bomb();
                float before = watch.fillAmount;
                game.Tap(bomb);
                // Tapping a bomb adds 0.1 plus 1/60/20 to the watch, about 0.1 + 0.00083 = 0.1008
                // in all, compared to three decimals.
                Assert.Equal(before + 1 / 60f / 20f + 0.1f, watch.fillAmount, 3);
                game.TapObjects(3);
                int score = Launch.Mode.LatestScore;
                game.Printed();

                // The second argument caps the wait at 20 seconds. The run is expected to end at
                // 18 seconds, give or take 0.05, and to play the alarm sound as it does.
                game.Until(() => Launch.Mode.IsGameOver, 20f);
                Assert.Equal(18f, Time.time - start, 0.05f);
                Assert.True(Launch.ResultsShown);
                Assert.Contains("[sound] AlarmSound", game.Printed());
                Assert.Equal(score.ToString(), canvas.BestScoreText.text);
                Assert.Equal("Images/Others/Icon_challenge", canvas.LevelBarIcon.sprite.name);
                // In time challenge the run's score is added to that mode's saved total.
                Assert.Equal(score, new GameData().TotalScoreTimeChallenge);
            }
        });
    }

    [Fact]
    public void Panels_OpenOverTheMenuAndPauseTheGame()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                CanvasController canvas = Launch.Canvas;
                // Opening the menu during play pauses the game. The customize and buy-stars panels
                // replace the menu, and Back returns to it with the game still paused. Only
                // closing the menu resumes play.
                game.Run("click OnClickPlay", "click OnClickMenu");
                Assert.True(Launch.IsOpen(canvas.MenuPanel));
                Assert.True(Launch.Mode.IsPause);
                game.Run("click OnClickObjects");
                Assert.True(Launch.IsOpen(canvas.CustomizePanel));
                Assert.False(Launch.IsOpen(canvas.MenuPanel));
                game.Run("click OnClickBack");
                Assert.False(Launch.IsOpen(canvas.CustomizePanel));
                Assert.True(Launch.IsOpen(canvas.MenuPanel));
                game.Run("click OnClickBuyStars", "click OnClickBack");
                Assert.False(Launch.IsOpen(canvas.BuyStarsPanel));
                Assert.True(Launch.IsOpen(canvas.MenuPanel));
                Assert.True(Launch.Mode.IsPause);
                game.Run("click OnClickMenu");
                Assert.False(Launch.IsOpen(canvas.MenuPanel));
                Assert.False(Launch.Mode.IsPause);
            }
        });
    }

    [Fact]
    public void Objects_PickAnUnlockedOneOrBuyALockedOne()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                CanvasController canvas = Launch.Canvas;
                // At the start object 0 is unlocked but not selected, and object 1 is locked.
                Assert.Equal("Images/CustomItemList/item_available", ObjectTile(0).Panel.sprite.name);
                Assert.Equal("Images/CustomItemList/item_lock", ObjectTile(1).Panel.sprite.name);
                // Picking an unlocked object selects it, closes the panel and resumes play. The
                // tile for object 21, the previous choice, reverts to available.
                game.Run("click OnClickMenu", "click OnClickObjects", "click SetObject 0");
                Assert.Equal(0, GameData.Instance.CurrentObject.Number);
                Assert.Equal("Images/CustomItemList/item_selected", ObjectTile(0).Panel.sprite.name);
                Assert.Equal("Images/CustomItemList/item_available", ObjectTile(21).Panel.sprite.name);
                Assert.False(Launch.IsOpen(canvas.CustomizePanel));
                Assert.False(Launch.Mode.IsPause);
                // The wait lasts until some object has moved past x = -10, so objects spawned
                // after the choice are on screen. The next check then requires every object shown
                // to be object 0.
                game.Until(() => UnityEngine.Object.FindObjectsOfType<ObjectController>().Any(o => o.transform.position.x > -10f));
                Assert.All(UnityEngine.Object.FindObjectsOfType<ObjectController>(), o => Assert.Equal(0, o.Number));

                // Picking a locked object with too few stars opens the buy-stars panel and spends
                // nothing.
                game.Run("click OnClickMenu", "click OnClickObjects", "click SetObject 1");
                Assert.True(Launch.IsOpen(canvas.BuyStarsPanel));
                Assert.Equal(100, GameData.Instance.Stars);
                // A rewarded notification adds 60 stars after a short wait, so 100 becomes 160.
                // Buying object 1 then leaves 10, which means it costs 150.
                game.Run("notify rewarded 60", "wait 0.1", "click SetObject 1");
                Assert.Equal(10, GameData.Instance.Stars);
                Assert.Equal(1, GameData.Instance.CurrentObject.Number);
                Assert.True(GameData.Instance.GetObject(1).Unlock);
                Assert.Equal("Images/CustomItemList/item_selected", ObjectTile(1).Panel.sprite.name);
            }
        });
    }

    [Fact]
    public void Machines_BuyOneOrUnlockMachineTwoWithAVideo()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // The one-second wait gives the ad services time to start. Machine 1 is too
                // costly, so it opens the buy-stars panel and machine 0 stays current.
                game.Run("wait 1.1", "click OnClickMenu", "click OnClickObjects", "click SetMachine 1");
                Assert.True(Launch.IsOpen(Launch.Canvas.BuyStarsPanel));
                Assert.Equal(0, GameData.Instance.CurrentMachine.Number);

                // Machine 2 is unlocked by a video on the first click without being selected. Only
                // the second click makes it current and changes the background and conveyor
                // colour.
                game.Run("click SetMachine 2", "wait 0.1");
                Assert.True(GameData.Instance.GetMachine(2).Unlock);
                Assert.Equal("Images/CustomItemList/item_machine_available", MachineTile(2));
                game.Run("click SetMachine 2");
                Assert.Equal(2, GameData.Instance.CurrentMachine.Number);
                Assert.Equal("Images/Machines/machine_background_2", MachineController.Machine.BackgroundImage.sprite.name);
                Assert.Equal(0xD3 / 255f, MachineController.Machine.ConveyorColor.color.g);
                Assert.False(Launch.Mode.IsPause);
            }
        });
    }

    [Fact]
    public void Unlocks_ByLevelAfterAGameOverWithTheNewItemAlert()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch(prepare: l =>
            {
                // A total of 999 at level 1 means a single tap crosses 1000. After the game over,
                // level 2 unlocks object 3 but not object 35, and the stars go from 100 to 150.
                GameData.Instance.TotalScoreEndless = 999;
                GameData.Instance.CurrentLevelEndlessMode = 1;
            }))
            {
                // The new flags are cleared first, so the alert and the tile's new mark can only
                // come from this unlock.
                GameData.Instance.ObjectList.ForEach(o => o.IsNew = false);
                game.Run("click OnClickPlay");
                game.TapObjects(1);
                game.Until(() => Launch.Mode.IsGameOver);
                Assert.True(GameData.Instance.GetObject(3).Unlock);
                Assert.True(GameData.Instance.GetObject(3).IsNew);
                Assert.False(GameData.Instance.GetObject(35).Unlock);
                Assert.True(Launch.Canvas.ButtonObjectsAlert.activeSelf);
                Assert.Equal("Images/CustomItemList/item_available", ObjectTile(3).Panel.sprite.name);
                Assert.True(ObjectTile(3).NewElement.activeSelf);
                Assert.Equal(2, GameData.Instance.CurrentLevelEndlessMode);
                Assert.Equal(150, GameData.Instance.Stars);
            }
        });
    }

    [Fact]
    public void Present_FiftyStarsOnTheFirstVisitThenAfterADay()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                Button present = Launch.Canvas.PresentButton.GetComponent<Button>();
                game.Run("click OnClickMenu", "click OnClickObjects");
                Assert.True(present.interactable);
                // The present's 50 stars land between 1.4 and 1.6 seconds after the click, and the
                // button then stays disabled.
                game.Run("click OnClickPresent", "wait 1.4");
                Assert.Equal(100, GameData.Instance.Stars);
                game.Run("wait 0.2");
                Assert.Equal(150, GameData.Instance.Stars);
                Assert.False(present.interactable);

                game.Run("click OnClickBack", "click OnClickObjects");
                Assert.False(present.interactable);
                // Moving the last present back a full day re-enables the button. The state is
                // refreshed when the panel is reopened, so Back and Objects are clicked again.
                GameData.Instance.LastPresentDate = DateTime.Now.AddHours(-24);
                game.Run("click OnClickBack", "click OnClickObjects");
                Assert.True(present.interactable);
            }
        });
    }

    [Fact]
    public void FreeStars_AWatchedVideoGivesTwentySaved()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // A watched free-stars video adds 20 stars, saves them at once, and disables the
                // button.
                game.Run("wait 1.1", "click OnClickFreeStars", "wait 2");
                Assert.Equal(120, GameData.Instance.Stars);
                Assert.Equal(120, new GameData().Stars);
                Assert.False(Launch.Canvas.FreeStarsButton.interactable);
            }
        });
        Isolated.Run(() =>
        {
            // With no video available, no stars are added and a popup apologises instead.
            using (var game = new Launch(prepare: l => MobileAds.NoFill = true))
            {
                game.Run("wait 1.1", "click OnClickFreeStars", "wait 2");
                Assert.Equal(100, GameData.Instance.Stars);
                Assert.Contains("Sorry!: We have no available videos", MNPopup.Current.ToString());
            }
        });
    }

    [Fact]
    public void Store_AnswersUnpaidUnlessATestApproves()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // With no test approval, a purchase is answered as unpaid and the stars stay at
                // 100.
                game.Run("wait 1.1", "click OnClickBuyOption1", "wait 0.1");
                Assert.Contains("[store] not paid: com.melvotix.kys.breakthings.300stars", game.Printed());
                Assert.Equal(100, GameData.Instance.Stars);

                // Approving the pending purchase credits 300 stars, 100 to 400, and saves them.
                game.Run("click OnClickBuyOption1");
                Assert.True(UnityPurchasing.ApprovePendingPurchase());
                Assert.Equal(400, GameData.Instance.Stars);
                Assert.Equal(400, new GameData().Stars);

                // The no-ads purchase is approved and then restored. This sets and saves NoAds,
                // hides the banner and switches to the no-ads machine background.
                game.Run("click OnClickBuyOption4");
                UnityPurchasing.ApprovePendingPurchase();
                game.Run("wait 0.1", "click OnClickRestorePurchase");
                Assert.True(GameData.Instance.NoAds);
                Assert.True(new GameData().NoAds);
                Assert.False(BannerView.IsShowing);
                Assert.Equal("Images/Machines/machine_background_noads_0", MachineController.Machine.BackgroundImage.sprite.name);
            }
        });
    }

    [Fact]
    public void Sound_TheButtonMutesAndTheChoiceIsSaved()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                game.Run("click OnClickSetSound");
                Assert.Equal(0f, AudioListener.volume);
                Assert.Equal("Images/Buttons/Button_37_1", Launch.Sprite(Launch.Canvas.SoundButton.GetComponent<Image>()));
                // Quitting saves the settings, so a new GameData reads the mute choice back. The
                // scene keeps running, and the button unmutes again.
                game.Run("quit");
                Assert.True(new GameData().IsMute);
                game.Run("click OnClickSetSound");
                Assert.Equal(1f, AudioListener.volume);
                Assert.Equal("Images/Buttons/Button_37", Launch.Sprite(Launch.Canvas.SoundButton.GetComponent<Image>()));
            }
        });
    }

    [Fact]
    public void RateUs_PromptAtTheLevelThresholdAndLaterMovesItOn()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch(prepare: l =>
            {
                // A total of 4999 with one earlier prompt means a single tap crosses 5000 and
                // brings up the rate-us popup at game over. Answering Later raises the count to 2
                // and closes the popup.
                GameData.Instance.TotalScoreEndless = 4999;
                GameData.Instance.IntentsRateUs = 1;
            }))
            {
                game.Run("click OnClickPlay");
                game.TapObjects(1);
                game.Until(() => Launch.Mode.IsGameOver);
                Assert.StartsWith("Rate Us: ", MNPopup.Current.ToString());
                game.Run("answer Later");
                Assert.Equal(2, GameData.Instance.IntentsRateUs);
                Assert.Null(MNPopup.Current);
            }
        });
    }

    [Fact]
    public void Push_RewardedAddsStarsAndRateUsOpensThePopup()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // A pushed reward takes effect only on a later frame: still 100 stars right after
                // the notification, 130 after 0.02 seconds, and the counter text matches.
                game.Run("notify rewarded 30");
                Assert.Equal(100, GameData.Instance.Stars);
                game.Run("wait 0.02");
                Assert.Equal(130, GameData.Instance.Stars);
                Assert.Equal("X130", Launch.Canvas.StarText.text);

                // Answering "Rate Us" opens the game's store page and stops further prompts.
                game.Run("notify rateus", "wait 0.02", "answer Rate Us");
                Assert.Contains("[open url] market://details?id=com.melvotix.kys.breakthings", game.Printed());
                Assert.True(GameData.Instance.NotShowRateUs);
            }
        });
    }

    [Fact]
    public void Ads_InterstitialEveryNGameOvers()
    {
        Isolated.Run(() =>
        {
            // The remote value is a string. Ads come every second game over, so the first run
            // prints no interstitial and the second does.
            using (var game = new Launch(prepare: l => l.RemoteConfig("{\"gameovers_before_ads\": \"2\"}")))
            {
                game.Run("click OnClickPlay");
                game.Until(() => Launch.Mode.IsGameOver);
                Assert.DoesNotContain("[ads] interstitial shown", game.Printed());
                game.Run("click OnClickPlay");
                game.Until(() => Launch.Mode.IsGameOver);
                Assert.Contains("[ads] interstitial shown", game.Printed());
            }
        });
    }

    [Fact]
    public void Ads_TheHouseAdDownloadsShowsOpensTheStoreAndCloses()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch(prepare: l =>
            {
                // The image is written into the run's folder and passed as a file: URI. WWW reads
                // such URLs from disk and takes the texture's 3 by 2 size from the PNG header.
                string image = Path.Combine(l.Folder, "ad.png");
                File.WriteAllBytes(image, Png(3, 2));
                l.RemoteConfig("{\"custom_ads_active\": true, \"custom_ads_imageurl\": \"" + new Uri(image) + "\", \"custom_ads_android_packagename\": \"com.example.other\"}");
                GameData.Instance.TotalScoreEndless = 11;
            }))
            {
                game.Until(() => game.Printed().Contains("Finish Load Custom Ad"));
                CustomAdController ad = UnityEngine.Object.FindObjectOfType<CustomAdController>();
                Assert.True(ad.ImageAd.activeSelf);
                Sprite sprite = ad.ImageAd.GetComponent<SpriteRenderer>().sprite;
                Assert.Equal(3, sprite.texture.width);
                Assert.Equal(2, sprite.texture.height);

                // A tap on the image opens the store page for the configured package. A tap at
                // (2.2, 3.7) closes the ad, hiding both the image and its close button.
                game.Run("tap 0 0");
                Assert.Contains("[open url] market://details?id=com.example.other", game.Printed());
                game.Run("tap 2.2 3.7");
                Assert.False(ad.ImageAd.activeSelf);
                Assert.False(ad.ButtonClose.activeSelf);
            }
        });
        Isolated.Run(() =>
        {
            using (var game = new Launch(prepare: l =>
            {
                // The image file is never written, so the download fails. The ad still shows, but
                // with no sprite.
                l.RemoteConfig("{\"custom_ads_active\": true, \"custom_ads_imageurl\": \"" + new Uri(Path.Combine(l.Folder, "none.png")) + "\"}");
                GameData.Instance.TotalScoreEndless = 11;
            }))
            {
                game.Until(() => game.Printed().Contains("Finish Load Custom Ad"));
                CustomAdController ad = UnityEngine.Object.FindObjectOfType<CustomAdController>();
                Assert.True(ad.ImageAd.activeSelf);
                Assert.Null(ad.ImageAd.GetComponent<SpriteRenderer>().sprite);
            }
        });
    }

    [Fact]
    public void SaveAndLoad_ReadsBackUpgradesOldDataAndRefusesForeignTypes()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // The save written at launch reads back as 100 stars, object 21 and machine 0.
                GameData.Instance.SaveData();
                var saved = new GameData();
                Assert.Equal(100, saved.Stars);
                Assert.Equal(21, saved.CurrentObject.Number);
                Assert.Equal(0, saved.CurrentMachine.Number);

                // An old version-1 save stores its stars as Starts, 7 here, and a price of 9 on
                // machine 10. Loading it should upgrade the save: 7 stars and a price of 500 for
                // that machine.
                var old = new PersistentData() { DataVersionNumber = 1, Starts = 7, MachineList = saved.AvailableMachineList() };
                old.MachineList[10].Target.Stars = 9;
                Save(old);
                var upgraded = new GameData();
                Assert.Equal(500, upgraded.MachineList[10].Target.Stars);
                Assert.Equal(7, upgraded.Stars);

                // A save holding any other type must make loading throw SerializationException,
                // not return defaults.
                Save(new System.Collections.Generic.List<string> { "x" });
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => new GameData());
            }
        });
    }

    [Fact]
    public void Stats_OpenAfterTwentyTapsOnTheirSpot()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // Nineteen taps on the stats spot are not enough. The twentieth, plus a short
                // wait, opens the panel.
                for (int i = 0; i < 19; i++)
                {
                    game.Run("click OnClickForStats");
                }
                Assert.False(Launch.Canvas.StatsPanel.activeSelf);
                game.Run("click OnClickForStats", "wait 0.1");
                Assert.True(Launch.Canvas.StatsPanel.activeSelf);
                // The frame rate may print as 60 or as 59.99… because of float rounding. The delta
                // time starts 0.016.
                Assert.Matches(@"^Rate: (60|59\.99\d*)\nDelta Time: 0\.016", Launch.Canvas.StatsText.text);
            }
        });
    }

    [Fact]
    public void TestScene_EachServiceButtonWorks()
    {
        Isolated.Run(() =>
        {
            // The "test" scene has one button per service. Its remote config turns custom ads on
            // with the string "true", not a boolean.
            using (var game = new Launch("test", l => l.RemoteConfig("{\"custom_ads_active\": \"true\"}")))
            {
                game.Run("wait 1.1", "click ShowBanner", "click ShowInterstitial", "click ShowRewarded", "wait 1.1");
                Assert.True(BannerView.IsShowing);
                string printed = game.Printed();
                Assert.Contains("[ads] interstitial shown", printed);
                Assert.Contains("[ads] rewarded video watched", printed);

                game.Run("click OnClickBuy");
                // A purchase from the test scene, with no approval given, reports FAIL.
                Assert.Contains("BuyProductID: FAIL", game.Printed());
                game.Run("click OnClickRate");
                Assert.StartsWith("Rate Us:", MNPopup.Current.ToString());
                // The message popup's "Thanks" answer prints a line containing "Action".
                game.Run("click OnClickMessakge", "answer Thanks");
                Assert.Contains("Action", game.Printed());
                game.Run("click ShowCustomAds");
                Assert.True(UnityEngine.Object.FindObjectOfType<CustomAdController>().ImageAd.activeSelf);
                // The test scene reports a pushed reward of 5 as "WIN 5" instead of adding stars.
                game.Run("notify rewarded 5", "wait 0.02");
                Assert.Contains("WIN 5", game.Printed());
            }
        });
    }

    private static ItemObjectController ObjectTile(int number)
    {
        // Finds the customize tile for an object number. First throws if no tile has that number,
        // which fails the test.
        return System.Linq.Enumerable.First(UnityEngine.Object.FindObjectsOfType<ItemObjectController>(), t => t.Number == number);
    }

    private static string MachineTile(int number)
    {
        // Returns the name of the sprite on a machine tile's panel, that is, the art path the tile
        // uses.
        return System.Linq.Enumerable.First(UnityEngine.Object.FindObjectsOfType<ItemMachineController>(), t => t.Number == number).Panel.sprite.name;
    }

    private static void Save(object data)
    {
        // Writes any object with BinaryFormatter to the file a new GameData loads. This lets tests
        // plant old or foreign save data.
        using (FileStream stream = File.Create(Path.Combine(Application.persistentDataPath, "brit.dat")))
        {
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, data);
        }
    }

    /// <summary>
    /// The start of a PNG file of that size: its signature and header.
    /// </summary>
    private static byte[] Png(int width, int height)
    {
        // 33 bytes: an 8-byte signature, a 4-byte chunk length of 13, "IHDR", 13 header bytes and
        // 4 more left at zero. WWW only checks "PNG" at bytes 1 to 3 and a length of at least 24.
        var data = new byte[33];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(data, 0);
        // Width and height are big-endian ints at bytes 16 and 20. Only the low byte is written,
        // so sizes up to 255 fit: (3, 2) gives bytes 19 = 3 and 23 = 2.
        data[19] = (byte)width;
        data[23] = (byte)height;
        return data;
    }
}
