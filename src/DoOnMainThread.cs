using System;
using System.Collections.Concurrent;
using UnityEngine;
/// <summary>
/// Class to execute methods on main thread
/// </summary>
public class DoOnMainThread : MonoBehaviour
{
    /// <summary>
    /// Queue of methods to run on main thread; safe to fill from any thread
    /// </summary>
    public static readonly ConcurrentQueue<Action> ExecuteOnMainThread = new ConcurrentQueue<Action>();

    /// <summary>
    /// Unity Method
    /// </summary>
    public virtual void Update()
    {
        // Drains every queued action in order each frame, including ones queued while draining.
        Action action;
        while (ExecuteOnMainThread.TryDequeue(out action))
        {
            action.Invoke();
        }
    }
}
