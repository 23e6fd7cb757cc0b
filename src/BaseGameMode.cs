using UnityEngine;
/// <summary>
/// The two game modes; saved in brit.dat by position, so the order stays.
/// </summary>
public enum GameMode { Endless, TimeChallenge }
/// <summary>
/// Shared scoring, combo and game over flow for the game modes. Subclasses must set PointsForBreak
/// and PointsForCombo in StartGame before any AddPoint call.
/// </summary>
public abstract class BaseGameMode
{
    /// <summary>
    /// Current Object for the game. Ball or a particule machine
    /// </summary>
    public GameObject CurrentObject;
    /// <summary>
    /// Points for each break
    /// </summary>
    protected int PointsForBreak;
    /// <summary>
    /// Current Multiplier
    /// </summary>
    protected int Multiplier;
    /// <summary>
    /// Total Breaks
    /// </summary>
    protected int TotalBreaks;
    /// <summary>
    /// Points for combo
    /// </summary>
    protected int PointsForCombo;
    /// <summary>
    /// Consecutives Points
    /// </summary>
    protected int ConsecutivesPoints;
    private int _latestScore;

    /// <summary>
    /// Public Constructor
    /// </summary>
    public BaseGameMode()
    {
        // Starts paused so subclass Update spawns nothing before StartGame.
        IsPause = true;
    }
    /// <summary>
    /// Scores property
    /// </summary>
    public int Score { get; set; }
    /// <summary>
    /// True if is the Game Over status
    /// </summary>
    public bool IsGameOver { get; set; }
    /// <summary>
    /// True if is the Pause status
    /// </summary>
    public bool IsPause { get; set; }
    /// <summary>
    /// True if is the first time the user is playing
    /// </summary>
    protected bool FirstTime { get; set; }
    /// <summary>
    /// Total Score
    /// </summary>
    protected int TotalScore { get; set; }
    /// <summary>
    /// Latest Level
    /// </summary>
    protected int CurrentLevel { get; set; }
    /// <summary>
    /// Time for next object
    /// </summary>
    protected float TimeForNextObject { get; set; }
    /// <summary>
    /// Speed of the game
    /// </summary>
    public float GameSpeed { get; set; }
    /// <summary>
    /// LatestScore
    /// </summary>
    public int LatestScore
    {
        get
        {
            return _latestScore;
        }
        set
        {
            // Every assignment, including the -1 from Init, is pushed to the on-screen points.
            _latestScore = value;
            GameController.Instance.UpdateCurrentPoints(_latestScore);
        }
    }
    /// <summary>
    /// Unity Method
    /// </summary>
    public virtual void Update()
    {

    }
    /// <summary>
    /// Initialize when is game loads
    /// </summary>
    public virtual void Init()
    {
        GameSpeed = Parameters.InitialSpeedDefault;
        // -1 marks that no game has been played yet; StartGame sets it to 0.
        LatestScore = -1;
        FirstTime = true;
    }
    /// <summary>
    /// Start the game
    /// </summary>
    public virtual void StartGame()
    {
        GameController.Instance.HidenResults();
        LatestScore = 0;
        Multiplier = 1;
        TotalBreaks = 0;
        GameController.Instance.UpdateCurrentPoints(LatestScore);
        IsGameOver = false;
        IsPause = false;
        FirstTime = false;
        // Turns automatic 2D physics stepping back on for the new run.
        Physics2D.autoSimulation = true;
        GameController.Instance.SetMultiplier(Multiplier);
        ConsecutivesPoints = 0;
    }
    /// <summary>
    /// Pause game
    /// </summary>
    public virtual void PauseGame()
    {
        IsPause = true;
    }
    /// <summary>
    /// Continue Game
    /// </summary>
    public virtual void ContinueGame(bool FromVideo = false)
    {
        IsPause = false;
    }
    /// <summary>
    /// Method to Reset Game
    /// </summary>
    protected virtual void ResetGame()
    {
        FirstTime = true;
    }
    /// <summary>
    /// Finish the game. 
    /// </summary>
    public virtual void GameOver()
    {
        IsGameOver = true;
        // Static counter, so it carries across games and modes but restarts with the app. With a
        // limit of 3, the 3rd, 6th and 9th game overs request an interstitial.
        GameData.CurrentGameOverConsecutives++;
        if (GameData.CurrentGameOverConsecutives >= Parameters.ConsecutiveGameOverForShowVideo)
        {
            GameData.CurrentGameOverConsecutives = 0;
            GameController.Instance.RequestInterstitial();
        }
        // Clearing comes before saving. The subclass has already copied scores and levels into
        // GameData before calling here.
        ClearGame();
        GameData.Instance.SaveData();

    }
    /// <summary>
    /// Method to clear objects and scores
    /// </summary>
    public virtual void ClearGame()
    {
        // Only Score is cleared; LatestScore keeps the finished run's value until the next
        // StartGame.
        Score = 0;
        GameSpeed = Parameters.InitialSpeedDefault;
        ObjectContainer.Objects.ResetAll();
    }
    /// <summary>
    /// Add a point to score
    /// </summary>
    public virtual void AddPoint()
    {
        TotalBreaks++;
        // Score builds on LatestScore, so each break adds PointsForBreak times the current
        // multiplier.
        Score = LatestScore + PointsForBreak * Multiplier;
        LatestScore = Score;
        ConsecutivesPoints++;
        // Fires every PointsForCombo breaks in a row, with a growing star reward. With
        // PointsForCombo 10 and StarsForCombo 5, the 10th break gives 5 stars and the 20th gives
        // 10.
        if (ConsecutivesPoints % PointsForCombo == 0)
        {
            GameController.Instance.AnimCombo(ConsecutivesPoints);
            GameController.Instance.AddStar(Parameters.StarsForCombo * (ConsecutivesPoints/PointsForCombo));
        }
    }
    /// <summary>
    /// Method to subtract 1 letf
    /// </summary>
    public virtual void TouchBomb()
    {
        Handheld.Vibrate();
        // A bomb breaks the combo streak.
        ConsecutivesPoints = 0;
        GameController.Instance.ShowCrashScreen();
    }
    /// <summary>
    /// Method to call when the user loses a ball
    /// </summary>
    public virtual void LoseBall()
    {

    }
    /// <summary>
    /// Method to subtract one life
    /// </summary>
    public virtual void SubtractLife()
    {

    }
}
