using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Class to control the watch of the continue panel
/// </summary>
public class WatchContinuePanelController : MonoBehaviour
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
    /// Event for finish watch
    /// </summary>
    public event WatchFinishEventHandler WatchFinishEvent;
    /// <summary>
    /// Unity Method
    /// </summary>
    void Awake()
    {
        Loop = false;
    }
    /// <summary>
    /// Unity Method
    /// </summary>
    void Update()
    {
        // The dial only advances while Loop is set, so PauseWatch freezes it and keeps the filled
        // amount until ResetWatch.
        if (Loop)
        {
            WatchImage.fillAmount += 1/Parameters.TimeForCancelContinue * Time.deltaTime;
        }
        // The warning animation stays on from 70% fill until ResetWatch clears it.
        if (WatchImage.fillAmount > .7f)
        {
            GetComponent<Animator>().SetBool("EndTime", true);
        }
        // Image.fillAmount is clamped to 1, so the exact comparison is reached. Resetting first
        // clears Loop, so the finish event fires once per run and its handlers see an empty,
        // stopped dial.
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
    }
    /// <summary>
    /// Method to Pause Watch
    /// </summary>
    public void PauseWatch()
    {
        Loop = false;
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
}
