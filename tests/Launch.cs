using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A launch of a scene inside Isolated.Run: persistentDataPath is a new temporary folder and the
/// console is captured. Disposing it deletes the folder and fails the test if a script threw.
/// </summary>
public sealed class Launch : IDisposable
{
    private TextWriter Console0 = Console.Out;
    private StringWriter Output = new StringWriter();

    public Player Player { get; private set; }
    public string Folder { get; private set; }

    /// <summary>
    /// Resets, runs prepare (to set saved data or settings before the scene loads), then loads the scene.
    /// </summary>
    public Launch(string scene = "game", Action<Launch> prepare = null)
    {
        Folder = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Folder);
        Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", null);
        UnityEngine.Random.InitState(7);
        Console.SetOut(Output);
        if (prepare != null)
        {
            prepare(this);
        }
        Player = new Player(scene);
    }

    /// <summary>
    /// The server's remote config values for this launch.
    /// </summary>
    public void RemoteConfig(string json)
    {
        string file = Path.Combine(Folder, "remote.json");
        File.WriteAllText(file, json);
        Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", file);
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Player.Execute(command);
        }
    }

    /// <summary>
    /// What was printed since the last call.
    /// </summary>
    public string Printed()
    {
        string text = Output.ToString();
        Output.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>
    /// Taps each whole object on the screen, frame after frame, until the count of taps is reached.
    /// </summary>
    public void TapObjects(int taps)
    {
        for (int frame = 0; taps > 0; frame++)
        {
            Assert.True(frame < 6000, "no object to tap");
            ObjectController target = OnScreen<ObjectController>();
            if (target == null)
            {
                Engine.Frame();
                continue;
            }
            Tap(target);
            taps--;
        }
    }

    /// <summary>
    /// Waits, frame by frame, until the condition holds, for at most the given seconds of game time.
    /// </summary>
    public void Until(Func<bool> condition, float seconds = 60f)
    {
        for (int frames = (int)(seconds * 60); !condition(); frames--)
        {
            Assert.True(frames > 0, "the awaited state never came");
            Engine.Frame();
        }
    }

    public static CanvasController Canvas { get { return CanvasController.Instance; } }

    public static bool IsOpen(GameObject panel)
    {
        return panel.GetComponent<Animator>().GetBool("Open");
    }

    public static bool ResultsShown { get { return Canvas.ResultPanel.GetComponent<Animator>().GetBool("Appear"); } }

    public static string Sprite(Component image)
    {
        return ((UnityEngine.UI.Image)image).sprite.name;
    }

    /// <summary>
    /// A bomb falling on the screen, once one comes; meanwhile the objects are tapped, so that no
    /// life is lost.
    /// </summary>
    public BombController Bomb()
    {
        for (int frame = 0; frame < 6000; frame++)
        {
            BombController bomb = OnScreen<BombController>();
            if (bomb != null)
            {
                return bomb;
            }
            ObjectController item = OnScreen<ObjectController>();
            if (item != null)
            {
                Tap(item);
            }
            else
            {
                Engine.Frame();
            }
        }
        throw new Xunit.Sdk.XunitException("no bomb came");
    }

    private static T OnScreen<T>() where T : MovingObject
    {
        return UnityEngine.Object.FindObjectsOfType<T>()
            .FirstOrDefault(o => !o.Destroyed && o.transform.position.x > -10f && o.transform.position.y < 8f);
    }

    public void Tap(Component target)
    {
        Vector3 p = target.transform.position;
        Run(FormattableString.Invariant($"tap {p.x} {p.y}"));
    }

    public static BaseGameMode Mode { get { return GameController.Instance.CurrentGameMode; } }

    public void Dispose()
    {
        Console.SetOut(Console0);
        Directory.Delete(Folder, true);
        Assert.Empty(Engine.Exceptions);
    }
}
