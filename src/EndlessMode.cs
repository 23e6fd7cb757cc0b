/*
 * Endless mode is a lives-based run. While the game is neither paused nor over, Update spawns an
 * object or a bomb at an interval that AddPoint shortens, along with raising speed and multiplier,
 * every BreaksToIncreseSpeed breaks. A lost ball and a touched bomb both go through SubtractLife,
 * which calls GameOver once lives reach zero. The first GameOver of a run with more than 10 points
 * only offers a continue; a later one saves best score, total and level, then shows results.
 */
using UnityEngine;
public class EndlessMode : BaseGameMode
{
    /// <summary>
    /// Current life
    /// </summary>
    int CurrentLife;
    /// <summary>
    /// True if is the first game over
    /// </summary>
    bool FirstGameOver;
    /// <summary>
    /// Latest time
    /// </summary>
    float LatestTime;
    /// <summary>
    /// Public constructor
    /// </summary>
    public EndlessMode():base()
    {
        GameController.Instance.SetShowSpriteLife(true);
    }

    public override void Update()
    {
        base.Update();
        if (!IsGameOver && !IsPause && Time.time - LatestTime > TimeForNextObject)
        {
            LatestTime = Time.time;
            // Random.Range with ints excludes 100, so 0 to 5 of 0 to 99 gives a 6% bomb chance.
            bool Bomb = UnityEngine.Random.Range(0, 100) <= 5;
            if (!Bomb)
                ObjectContainer.Objects.Use();
            else
                ObjectContainer.Objects.UseBomb();
        }
    }
    /// <summary>
    /// Method to init Game mode
    /// </summary>
    public override void Init()
    {
        base.Init();
        CurrentLife = Parameters.LifesEndlessMode;
        GameController.Instance.SetSpriteLife(CurrentLife);
        TotalScore = GameData.Instance.TotalScoreEndless;
        // Integer division: with a total of 250 and PointsForLevel of 100, the level is 2.
        CurrentLevel = TotalScore / Parameters.PointsForLevel;
        GameData.Instance.CurrentMode = GameMode.Endless;
        GameController.Instance.SetWatchActive(false);
    }
    /// <summary>
    /// Method to start Game
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        PointsForBreak = 1;
        PointsForCombo = Parameters.PointsForComboEndless;
        TimeForNextObject = 1;
        GameSpeed = Parameters.InitialSpeedEndless;
        GameController.Instance.SetSpeed(false, 0);
        FirstGameOver = true;
    }
    /// <summary>
    /// Method to call when finish the game
    /// </summary>
    public override void GameOver()
    {
        // FirstGameOver is set again only in StartGame, so each run offers at most one continue,
        // and nothing is saved on that path.
        if (FirstGameOver && LatestScore > 10)
        {
            GameController.Instance.ShowContinuePanel();
            FirstGameOver = false;
            return;
        }
        if (LatestScore > GameData.Instance.BestScoreEndlessMode)
            GameData.Instance.BestScoreEndlessMode = LatestScore;
        GameData.Instance.TotalScoreEndless = TotalScore;
        int Level = TotalScore / Parameters.PointsForLevel;
        GameData.Instance.CurrentLevelEndlessMode = Level;
        if(Level > CurrentLevel)
        {
            CurrentLevel = Level;
            GameController.Instance.StarsForNewLevel();
        }
        GameController.Instance.ShowResults(LatestScore, GameData.Instance.BestScoreEndlessMode, Level, GameMode.Endless);
        GameController.Instance.CheckTargets();
        GameController.Instance.RequestRateUs(Level);
        // base.GameOver saves GameData, so the best score, total and level must be written before
        // this call.
        base.GameOver();
        ResetGame();
    }
    /// <summary>
    /// Method to add a point
    /// </summary>
    public override void AddPoint()
    {
        base.AddPoint();
        // The lifetime total grows by PointsForBreak alone, so the multiplier never speeds up
        // levelling.
        TotalScore += PointsForBreak;
        if (TotalBreaks % Parameters.BreaksToIncreseSpeed == 0)
        {
            GameSpeed++;
            // The speed shown is the rise above the starting speed.
            GameController.Instance.SetSpeed(false, GameSpeed - Parameters.InitialSpeedEndless);
            int OldMultiplier = Multiplier;
            // Example: with 20 breaks per multiplier step, 40 breaks give 40 / 20 + 1 = 3. The
            // multiplier is only recomputed on speed steps, and this break was already scored with
            // the old value.
            Multiplier = TotalBreaks / Parameters.NumberOfBreaksToIncreseMultiplier + 1;
            if (Multiplier != OldMultiplier)
                GameController.Instance.SetMultiplier(Multiplier);
            // Starting from 1, eight cuts of .09 reach 0.28, and a ninth gives 0.19, which stops
            // further cuts.
            if (TimeForNextObject > .2f)
                TimeForNextObject -= .09f;
        }
    }
    /// <summary>
    /// Method to remove one ball
    /// </summary>
    public override void LoseBall()
    {
        base.LoseBall();
        ConsecutivesPoints = 0;
        SubtractLife();
        // SubtractLife may already have ended the game, so the red screen appears only while it
        // runs on.
        if(!IsGameOver)
            GameController.Instance.ShowRedScreen();
    }
    /// <summary>
    /// Method to Subtract one life
    /// </summary>
    public override void SubtractLife()
    {
        base.SubtractLife();
        Handheld.Vibrate();
        CurrentLife--;
        GameController.Instance.SetSpriteLife(CurrentLife);
        if (CurrentLife <= 0)
            GameOver();
    }
    /// <summary>
    /// Method to call when a bomb was touched
    /// </summary>
    public override void TouchBomb()
    {
        base.TouchBomb();        
        SubtractLife();
    }
    /// <summary>
    /// Method to continue the game
    /// </summary>
    public override void ContinueGame(bool FromVideo = false)
    {
        base.ContinueGame(FromVideo);
        // Only a continue from a video restores full lives and the starting speed and spawn
        // interval; otherwise the game just unpauses.
        if (FromVideo)
        {
            GameSpeed = Parameters.InitialSpeedEndless;
            TimeForNextObject = 1;
            GameController.Instance.SetSpeed(false, 0);
            CurrentLife = Parameters.LifesEndlessMode;
            GameController.Instance.SetSpriteLife(CurrentLife);
        }
        
    }
}
