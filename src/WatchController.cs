using System;
using UnityEngine;
using UnityEngine.UI;
public delegate void WatchFinishEventHandler(object sender, EventArgs e);
/// <summary>
/// Class to control Time challenge mode
/// </summary>
public class WatchController : MonoBehaviour
{
    /// <summary>
    /// UI Image for Current Time
    /// </summary>
    public Image WatchImage;
    /// <summary>
    /// flag for watch status
    /// </summary>
    bool Loop;
    /// <summary>
    /// flag for watch status
    /// </summary>
    bool IsStarter;
    /// <summary>
    /// Event for finish watch
    /// </summary>
    public event WatchFinishEventHandler WatchFinishEvent;
    /// <summary>
    /// Unity Method
    /// </summary>
    void Awake()
    {
        Loop = false;
        IsStarter = false;
    }
    /// <summary>
    /// Unity Method
    /// </summary>
    void Update()
    {
        // The dial is timed by Parameters.TimeToTimeChallenge and only grows while Loop is set.
        if (Loop)
        {
            WatchImage.fillAmount += 1 / Parameters.TimeToTimeChallenge * Time.deltaTime;
        }
        if (WatchImage.fillAmount > .7f)
        {
            GetComponent<Animator>().SetBool("EndTime", true);
        }
        // fillAmount is clamped to 1, so this is reached. ResetWatch runs before the event so it
        // fires once and a handler may restart the watch.
        if (WatchImage.fillAmount == 1 && Loop)
        {
            ResetWatch();
            WatchFinishEvent(null, EventArgs.Empty);
            GetComponent<Animator>().SetBool("EndTime", false);
        }
    }
    /// <summary>
    /// Method to Start Watch
    /// </summary>
    public void StartWatch()
    {
        Loop = true;
        IsStarter = true;
    }
    /// <summary>
    /// Method to Pause Watch
    /// </summary>
    public void PauseWatch()
    {
        Loop = false;
    }
    /// <summary>
    /// Method to Continue Watch
    /// </summary>
    public void ContinueWatch()
    {
        // Resumes only if StartWatch has run at least once. IsStarter is never cleared here, so a
        // ResetWatch does not block a later resume.
        Loop = IsStarter;
    }
    /// <summary>
    /// Method to Reset Watch
    /// </summary>
    public void ResetWatch()
    {
        WatchImage.fillAmount = 0;
        Loop = false;
        GetComponent<Animator>().SetBool("EndTime", false);
    }
    /// <summary>
    /// Method to Subtract Time
    /// </summary>
    public void SubtractTime()
    {
        GetComponent<Animator>().SetTrigger("Subtract");
        // Jumps the clock ahead by 2 / TimeToTimeChallenge of a full dial, e.g. about 0.033 for
        // 60. The finish is detected on the next Update while the watch runs.
        WatchImage.fillAmount += 2f / Parameters.TimeToTimeChallenge;
    }

}
