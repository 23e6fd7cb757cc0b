/*
 * Each test builds a fresh Launch inside Isolated.Run, drives the game either by calling
 * GameController methods directly or by sending text commands through Launch.Run, and then asserts
 * on GameData, the canvas and the current game mode. Because GameController.Instance,
 * GameData.Instance and the MobileAds switches are shared static state, each test sets what it
 * needs inside its own launch; disposing the launch fails the test if any script threw. Break and
 * SpawnInterval at the end give exact break counts and a view of the spawn timer.
 */
using GoogleMobileAds.Api;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void Target_AZeroCriterionNeverMeetsAndAnyOneCriterionDoes()
    {
        // A default Target has every criterion at zero, and zero never counts as met, even against
        // values of 1000.
        Assert.False(new Target().MeetObjetives(1000, 1000, 1000));
        var target = new Target { Stars = 150, LevelEndless = 3, LevelTimeChallenge = 4 };
        // Each value is one short of its criterion (149 of 150, 2 of 3, 3 of 4), so the check
        // fails.
        Assert.False(target.MeetObjetives(149, 2, 3));
        // Meeting any single criterion is enough, with the other two at zero.
        Assert.True(target.MeetObjetives(150, 0, 0));
        Assert.True(target.MeetObjetives(0, 3, 0));
        Assert.True(target.MeetObjetives(0, 0, 4));
    }

    [Fact]
    public void RateUs_TheFirstLevelSetsTheThresholdLaterMovesItNoThanksEndsIt()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                GameController controller = GameController.Instance;
                // The first request at 25 sets the counter to 3; 29 is still below the threshold,
                // so no popup opens.
                controller.RequestRateUs(25);
                Assert.Equal(3, GameData.Instance.IntentsRateUs);
                controller.RequestRateUs(29);
                Assert.Null(MNPopup.Current);
                controller.RequestRateUs(30);
                // Answering "Later" at 30 moves the counter to 4, and dismissing at 40 moves it to
                // 5, so both count as a postponement.
                game.Run("answer Later");
                Assert.Equal(4, GameData.Instance.IntentsRateUs);
                controller.RequestRateUs(40);
                game.Run("dismiss");
                Assert.Equal(5, GameData.Instance.IntentsRateUs);
                controller.RequestRateUs(50);
                game.Run("answer No, Thanks");
                // "No, Thanks" sets NotShowRateUs, after which even a request at 100 opens
                // nothing.
                Assert.True(GameData.Instance.NotShowRateUs);
                controller.RequestRateUs(100);
                Assert.Null(MNPopup.Current);
            }
        });
    }

    [Fact]
    public void CheckTargets_OnlyAddsUnlocksAndCountsNoStars()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                GameData data = GameData.Instance;
                // Object 1 is unlocked by hand; CheckTargets must leave it unlocked and must not
                // mark it new.
                data.GetObject(1).Unlock = true;
                // With 1000 stars, objects 3 and 4 stay locked and the alert stays hidden, so
                // stars alone unlock nothing here.
                data.Stars = 1000;
                GameController.Instance.CheckTargets();
                Assert.True(data.GetObject(1).Unlock);
                Assert.False(data.GetObject(1).IsNew);
                Assert.False(data.GetObject(4).Unlock);
                Assert.False(data.GetObject(3).Unlock);
                Assert.False(Launch.Canvas.ButtonObjectsAlert.activeSelf);

                // Endless level 2 unlocks object 3 as new; resetting the level to 0 and checking
                // again does not lock it again.
                data.CurrentLevelEndlessMode = 2;
                GameController.Instance.CheckTargets();
                Assert.True(data.GetObject(3).Unlock && data.GetObject(3).IsNew);
                data.CurrentLevelEndlessMode = 0;
                GameController.Instance.CheckTargets();
                Assert.True(data.GetObject(3).Unlock && data.GetObject(3).IsNew);
                Assert.True(Launch.Canvas.ButtonObjectsAlert.activeSelf);
            }
        });
    }

    [Fact]
    public void Combo_StarsGrowWithTheStreakAndABombBreaksIt()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                game.Run("click OnClickPlay");
                // A 9-break streak earns nothing and TouchBomb resets it, so another 9 breaks
                // still leave the stars at 100.
                Break(9);
                GameController.Instance.TouchBomb();
                Break(9);
                Assert.Equal(100, GameData.Instance.Stars);
                // The tenth break in a row adds one star (101); ten more bring the total to 103,
                // and the combo text reads the streak of 20 counted since the bomb.
                Break(1);
                Assert.Equal(101, GameData.Instance.Stars);
                Break(10);
                Assert.Equal(103, GameData.Instance.Stars);
                Assert.Equal("x20 HITS", Launch.Canvas.ComboText.text);
            }
        });
    }

    [Fact]
    public void Endless_SpeedMultiplierAndSpawnStepEveryTenBreaks()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                game.Run("click OnClickPlay");
                // Speed moves only on every tenth break: 7 after 9 breaks, 8 after 10, 10 after
                // 30.
                Break(9);
                Assert.Equal(7f, Launch.Mode.GameSpeed);
                Break(1);
                Assert.Equal(8f, Launch.Mode.GameSpeed);
                // Compared to three decimal places, because the interval is a computed float.
                Assert.Equal(0.91f, SpawnInterval(), 3);
                Assert.Equal("x1", Launch.Canvas.MultiplierText.text);
                Break(20);
                Assert.Equal(10f, Launch.Mode.GameSpeed);
                // After 30 breaks the speed bar is 0.3 full and the multiplier reads x2.
                Assert.Equal(0.3f, Launch.Canvas.Speed.fillAmount, 3);
                Assert.Equal("x2", Launch.Canvas.MultiplierText.text);
                Break(1);
                // The 31st break makes the latest score 32.
                Assert.Equal(32, Launch.Mode.LatestScore);
                Break(100);
                // After 131 breaks the interval has dropped from 0.91 to 0.19.
                Assert.Equal(0.19f, SpawnInterval(), 3);
            }
        });
    }

    [Fact]
    public void Pool_ReusesAReleasedObjectAndGrowsOnlyWhenNoneIsFree()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // Objects may already exist at load, so counts are measured against this baseline.
                int count = UnityEngine.Object.FindObjectsOfType<ObjectController>().Length;
                ObjectContainer.Objects.Use();
                // Single requires exactly one object within the on-screen bounds used by Launch (x
                // above -10).
                ObjectController first = UnityEngine.Object.FindObjectsOfType<ObjectController>().Single(o => o.transform.position.x > -10f);
                Assert.Equal(count + 1, UnityEngine.Object.FindObjectsOfType<ObjectController>().Length);
                // A second Use while the first object is still in play must create another one.
                ObjectContainer.Objects.Use();
                Assert.Equal(count + 2, UnityEngine.Object.FindObjectsOfType<ObjectController>().Length);

                // ResetObject parks the object at x -16, outside the on-screen bounds, which frees
                // it for reuse.
                first.ResetObject();
                Assert.Equal(-16f, first.transform.position.x);
                // The count stays at two above the baseline, and the reused object is placed at y
                // 9.
                ObjectContainer.Objects.Use();
                Assert.Equal(count + 2, UnityEngine.Object.FindObjectsOfType<ObjectController>().Length);
                Assert.Equal(9f, first.transform.position.y);
            }
        });
    }

    [Fact]
    public void Selection_ALevelTargetCannotBeBoughtAndNothingOpens()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                GameData.Instance.Stars = 1000;
                // Object 3 is a level target, so picking it keeps object 21 selected, spends none
                // of the 1000 stars and opens no purchase panel.
                game.Run("click OnClickMenu", "click OnClickObjects", "click SetObject 3");
                Assert.Equal(21, GameData.Instance.CurrentObject.Number);
                Assert.Equal(1000, GameData.Instance.Stars);
                Assert.True(Launch.IsOpen(Launch.Canvas.CustomizePanel));
                Assert.False(Launch.IsOpen(Launch.Canvas.BuyStarsPanel));
            }
        });
    }

    [Fact]
    public void Video_SkippedGivesNoStarsNoMachineAndNoContinue()
    {
        Isolated.Run(() =>
        {
            // The switch is set in prepare so it is in place before the scene loads.
            using (var game = new Launch(prepare: l => MobileAds.SkipVideos = true))
            {
                game.Run("wait 1.1", "click OnClickFreeStars", "wait 1.1", "click SetMachine 2", "wait 2");
                Assert.Contains("[ads] rewarded video skipped", game.Printed());
                Assert.Equal(100, GameData.Instance.Stars);
                // A skipped video gives neither the 20 free stars nor machine 2.
                Assert.False(GameData.Instance.GetMachine(2).Unlock);

                game.Run("click OnClickPlay");
                game.TapObjects(11);
                game.Until(() => Launch.IsOpen(Launch.Canvas.ContinuePanel));
                // After the continue video is skipped and 12 seconds pass, the game stays paused
                // on the continue panel and is not yet over.
                game.Run("wait 1", "click OnClickPlayVideoForContinue", "wait 12");
                Assert.True(Launch.IsOpen(Launch.Canvas.ContinuePanel));
                Assert.True(Launch.Mode.IsPause);
                Assert.False(Launch.Mode.IsGameOver);
            }
        });
    }

    [Fact]
    public void Video_WithNoFillTheContinueIsGrantedAnywayButNotTheMachine()
    {
        Isolated.Run(() =>
        {
            // With no ad fill, machine 2 stays locked and no popup appears.
            using (var game = new Launch(prepare: l => MobileAds.NoFill = true))
            {
                game.Run("click SetMachine 2", "wait 1");
                Assert.False(GameData.Instance.GetMachine(2).Unlock);
                Assert.Null(MNPopup.Current);

                game.Run("click OnClickPlay");
                game.TapObjects(11);
                game.Until(() => Launch.IsOpen(Launch.Canvas.ContinuePanel));
                game.Run("click OnClickPlayVideoForContinue", "wait 3.1");
                // The continue is still granted: play resumes and the life sprite shows life_3.
                Assert.False(Launch.Mode.IsPause);
                Assert.Equal("Images/Others/life_3", Launch.Sprite(Launch.Canvas.SpriteLife.GetComponent<UnityEngine.UI.Image>()));
            }
        });
    }

    [Fact]
    public void Video_AWatchedVideoRewardsOnlyTheRequestItWasShownFor()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                // The machine request made first must not be paid by the later free-stars video:
                // stars go from 100 to 120 and machine 2 stays locked.
                game.Run("click SetMachine 2", "wait 16", "click OnClickFreeStars", "wait 5");
                Assert.Contains("NOT LOAD Currency", game.Printed());
                Assert.Equal(120, GameData.Instance.Stars);
                Assert.False(GameData.Instance.GetMachine(2).Unlock);

                MobileAds.SkipVideos = true;
                game.Run("wait 11", "click OnClickPlay");
                game.TapObjects(11);
                game.Until(() => Launch.IsOpen(Launch.Canvas.ContinuePanel));
                // The continue request is skipped and then cancelled, so it must not be rewarded
                // by the video watched afterwards.
                game.Run("click OnClickPlayVideoForContinue", "wait 2", "click OnClickCancelContinue", "wait 16");
                Assert.Contains("[ads] rewarded video skipped", game.Printed());
                MobileAds.SkipVideos = false;
                int stars = GameData.Instance.Stars;
                game.Run("click OnClickFreeStars", "wait 5");
                // The next free-stars video pays exactly 20, and the continue countdown does not
                // reappear.
                Assert.Equal(stars + 20, GameData.Instance.Stars);
                Assert.False(Launch.Canvas.CountdownContinue.activeSelf);
            }
        });
    }

    [Fact]
    public void TimeChallenge_ARunThatWasLeftIsNotScoredAndTheNextEndsOnce()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch())
            {
                game.Run("click OnClickMenu", "click OnClickTimeChallengeMode", "click SetObject 0");
                game.TapObjects(5);
                // The first run is left through the menu after 5 taps; the second scores 2, and
                // the earlier 5 must not count.
                game.Run("click OnClickMenu", "click OnClickTimeChallengeMode");
                game.TapObjects(2);
                // Clears the captured output so that only the second run's end is counted below.
                game.Printed();

                game.Until(() => Launch.Mode.IsGameOver, 20f);
                game.Run("wait 1");
                // The alarm sound is printed exactly once when the run ends.
                Assert.Single(game.Printed().Split('\n'), line => line.Contains("[sound] AlarmSound"));
                Assert.Equal("2", Launch.Canvas.BestScoreText.text);
                // A fresh GameData instance also reports 2, so the best score is held beyond the
                // live instance.
                Assert.Equal(2, new GameData().BestScoreTimeChallengeMode);
            }
        });
    }

    [Fact]
    public void Ads_AFailedLoadIsRetriedOnlyWhenItsAnswerComes()
    {
        Isolated.Run(() =>
        {
            using (var game = new Launch(prepare: l => MobileAds.NoFill = true))
            {
                game.Run("wait 5.5");
                string printed = game.Printed();
                // Five failures in 5.5 seconds fix the retry cadence; a retry started before the
                // previous answer arrived would raise the count.
                Assert.Equal(5, printed.Split('\n').Count(line => line.Contains("SA_rewarded_not_available")));
                Assert.False(BannerView.IsShowing);
            }
        });
    }

    /// <summary>
    /// Calls BreakObject directly, with no tapping or spawning, so the counts in the assertions are
    /// exact.
    /// </summary>
    private static void Break(int times)
    {
        for (int i = 0; i < times; i++)
        {
            GameController.Instance.BreakObject();
        }
    }

    /// <summary>
    /// Reads the non-public TimeForNextObject property of the current mode through reflection; the
    /// property must stay a float instance property with this name.
    /// </summary>
    private static float SpawnInterval()
    {
        return (float)typeof(BaseGameMode).GetProperty("TimeForNextObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Launch.Mode);
    }
}
