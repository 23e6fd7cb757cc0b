using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Class to execute methods on main thread
/// </summary>
public class DoOnMainThread : MonoBehaviour
{
    /// <summary>
    /// Queue of methods to run on main thread
    /// </summary>
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    /// <summary>
    /// Unity Method
    /// </summary>
    public virtual void Update()
    {
        // Drains every queued action in order each frame, including ones queued while draining.
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }
}
