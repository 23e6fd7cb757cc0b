using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Class to Save and manage the persistent information like Scores, Current object and Unlocks
/// </summary>
[Serializable]
public class PersistentData
{
    /// <summary>
    /// Public constructor
    /// </summary>
    public PersistentData()
    {
        
    }
    /// <summary>
    /// Number of the version
    /// </summary>
    public int DataVersionNumber { get; set; }
    /// <summary>
    /// Stars the user holds
    /// </summary>
    public int Starts { get; set; }
    /// <summary>
    /// The current modo  (Endless / Time challenge)
    /// </summary>
    public GameMode CurrentMode { get; set; }
    /// <summary>
    /// The best Score for Endless
    /// </summary>
    public int BestScoreEndlessMode { get; set; }
    /// <summary>
    /// The best score for Time challenge mode
    /// </summary>
    public int BestScoreTimeChallengeMode { get; set; }
    /// <summary>
    /// Total score for endless mode
    /// </summary>
    public int TotalScoreEndless { get; set; }
    /// <summary>
    /// Current level for endless mode
    /// </summary>
    public int CurrentLevelEndless { get; set; }
    /// <summary>
    /// Total score for time challenge mode
    /// </summary>
    public int TotalScoreTimeChallenge { get; set; }
    /// <summary>
    /// Current level for time challenge mode
    /// </summary>
    public int CurrentLevelTimeChallenge { get; set; }
    /// <summary>
    /// Current object data
    /// </summary>
    public Object CurrentObjectData { get; set; }
    /// <summary>
    /// Current machine date
    /// </summary>
    public Machine CurrentMachineData { get; set; }
    /// <summary>
    /// The date when the user gets a present.
    /// </summary>
    public DateTime LastPresentData { get; set; }
    /// <summary>
    /// Check  if is first time
    /// </summary>
    public bool IsFirsTime { get; set; }
    /// <summary>
    /// True if is mute the game
    /// </summary>
    public bool IsMute { get; set; }
    /// <summary>
    /// True if it's active Remove ads in app store
    /// </summary>
    public bool NoAds { get; set; }
    /// <summary>
    /// List with all the objects
    /// </summary>
    public List<Object> ObjectList { get; set; }
    /// <summary>
    /// List with all the particle machines
    /// </summary>
    public List<Machine> MachineList { get; set; }
    /// <summary>
    /// True if user don't want to continue with the rate us popup
    /// </summary>
    public bool NotShowRateUs { get; set; }
    /// <summary>
    /// The number of intents of the user to open the rate us popup
    /// </summary>
    public int IntentsRateUs { get; set; }
}
