using UnityEngine;
/// <summary>
/// Countdown mode with no lives. The run ends when the WatchController dial fills, and bombs cost
/// time.
/// </summary>
public class TimeChallengeMode : BaseGameMode
{
    /// <summary>
    /// Watch Controller
    /// </summary>
    WatchController _watchController;
    /// <summary>
    /// Latest Time
    /// </summary>
    float LatestTime;
    /// <summary>
    /// Public constructor
    /// </summary>
    public TimeChallengeMode()
    {
        GameController.Instance.SetShowSpriteLife(false);
    }

    public override void Update()
    {
        base.Update();
        if (!IsGameOver && !IsPause && Time.time - LatestTime > TimeForNextObject)
        {
            LatestTime = Time.time;
            // About a 6% bomb chance per spawn, as in endless mode.
            bool Bomb = Random.Range(0, 100) <= 5;
            if(!Bomb)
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
        TotalScore = GameData.Instance.TotalScoreTimeChallenge;
        CurrentLevel = TotalScore / Parameters.PointsForLevel;
        GameData.Instance.CurrentMode = GameMode.TimeChallenge;
        GameController.Instance.SetWatchActive(true);
        // Requires a WatchController in the loaded scene; its finish event ends the run. Init runs
        // twice when an item is picked, so the mode listens once.
        _watchController = UnityEngine.Object.FindObjectOfType<WatchController>();
        _watchController.WatchFinishEvent -= _watchController_watchFinishEventHandler;
        _watchController.WatchFinishEvent += _watchController_watchFinishEventHandler;
    }
    /// <summary>
    /// Start Game
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
        PointsForBreak = 1;
        PointsForCombo = Parameters.PointsForComboTimeChallenge;
        // Fixed spawn interval; AddPoint here never shortens it.
        TimeForNextObject = .12f;
        GameSpeed = Parameters.InitialSpeedTimeChallenge;
        _watchController.StartWatch();
        GameController.Instance.SetSpeed(true, 0);
    }
    /// <summary>
    /// Pause Game
    /// </summary>
    public override void PauseGame()
    {
        base.PauseGame();
        _watchController.PauseWatch();
        // Hides the watch while paused; ContinueGame shows it again.
        GameController.Instance.SetWatchActive(false);
    }
    /// <summary>
    /// Continue Game
    /// </summary>
    public override void ContinueGame(bool FromVideo = false)
    {
        base.ContinueGame(FromVideo);
        GameController.Instance.SetWatchActive(true);
        // FirstTime is false only between StartGame and ResetGame, so continuing outside a run
        // shows the watch without starting the clock.
        if (!FirstTime)
            _watchController.ContinueWatch();
    }
    /// <summary>
    /// Reset Game
    /// </summary>
    protected override void ResetGame()
    {
        base.ResetGame();
        _watchController.ResetWatch();
    }
    /// <summary>
    /// Method to call when finish the game
    /// </summary>
    public override void GameOver()
    {
        // There is no continue offer in this mode; the first game over ends the run.
        if (LatestScore > GameData.Instance.BestScoreTimeChallengeMode)
            GameData.Instance.BestScoreTimeChallengeMode = LatestScore;
        GameData.Instance.TotalScoreTimeChallenge = TotalScore;
        int Level = TotalScore / Parameters.PointsForLevel;
        GameData.Instance.CurrentLevelTimeChallenge = Level;
        if (Level > CurrentLevel)
        {
            CurrentLevel = Level;
            GameController.Instance.StarsForNewLevel();
        }
        GameController.Instance.ShowResults(LatestScore, GameData.Instance.BestScoreTimeChallengeMode, Level, GameMode.TimeChallenge);
        GameController.Instance.CheckTargets();
        GameController.Instance.RequestRateUs(Level);
        AudioController.Instance.PlayAlarmSound();
        // Scores and levels are set in GameData first because base.GameOver saves them.
        base.GameOver();
        ResetGame();
    }
    /// <summary>
    /// Add a point
    /// </summary>
    public override void AddPoint()
    {
        base.AddPoint();
        TotalScore += PointsForBreak;
    }
    /// <summary>
    /// Event when the watch finish
    /// </summary>
    void _watchController_watchFinishEventHandler(object sender, System.EventArgs e)
    {
        // Guards against ending a run twice.
        if (!IsGameOver)
            GameOver();
    }
    /// <summary>
    /// Method to clear all game
    /// </summary>
    public override void ClearGame()
    {
        base.ClearGame();
        // base.GameOver calls this, so the watch is reset here and again in ResetGame. A cleared
        // run stops listening to the watch; Init listens again.
        _watchController.ResetWatch();
        _watchController.WatchFinishEvent -= _watchController_watchFinishEventHandler;
    }
    /// <summary>
    /// Subtract point when a bomb was touched
    /// </summary>
    public override void TouchBomb()
    {
        base.TouchBomb();
        // A bomb costs time instead of a life.
        _watchController.SubtractTime();
    }

    
}
