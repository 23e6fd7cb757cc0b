using UnityEngine;
/// <summary>
/// Target for each object
/// </summary>
[System.Serializable]
public class Target
{
    /// <summary>
    /// Public constructor
    /// </summary>
    public Target()
    {
        // Zero means no requirement, and MeetObjetives never matches a zero criterion.
        Stars = 0;
        LevelEndless = 0;
        LevelTimeChallenge = 0;
        ShowVideos = 0;
    }
    /// <summary>
    /// Necesary stars to unlock the object
    /// </summary>
    public int Stars { get; set; }
    /// <summary>
    /// Necesary Level in endless mode to unlock the object
    /// </summary>
    public int LevelEndless { get; set; }
    /// <summary>
    /// Necesary Level in Time Challenge mode to unlock the object
    /// </summary>
    public int LevelTimeChallenge { get; set; }
    /// <summary>
    /// Number of videos
    /// </summary>
    public int ShowVideos { get; set; }
    /// <summary>
    /// Method to know if this target meets de goal of the object
    /// </summary>
    /// <param name="currentStars">Current stars</param>
    /// <param name="currentLevelEndless">Current level in endless mode</param>
    /// <param name="currentLevelTimeChallenge">Current level in time challenge mode</param>
    /// <returns></returns>
    public bool MeetObjetives(int currentStars = 0, int currentLevelEndless = 0, int currentLevelTimeChallenge = 0)
    {
        // Any one criterion is enough. Zero on either side never matches, so a target with all
        // zeros is never met. Stars 150 is met at 150 stars even with no levels. ShowVideos is not
        // checked here.
        return (Stars != 0 && currentStars != 0 && currentStars >= Stars) ||
            (LevelEndless != 0 && currentLevelEndless != 0 && currentLevelEndless >= LevelEndless) ||
            (LevelTimeChallenge != 0 && currentLevelTimeChallenge != 0 && currentLevelTimeChallenge >= LevelTimeChallenge)            
            ;
    }
}
