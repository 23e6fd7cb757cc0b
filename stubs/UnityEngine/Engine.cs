// Stand-in for the Unity engine's player loop: each frame it wakes and starts new scripts, fires
// trigger entries, feeds the touch of that frame, calls Update, resumes coroutines and removes the
// objects destroyed during the frame, with OnDestroy. The player drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> Scene = new List<GameObject>();
        private static List<Object> Doomed = new List<Object>();
        private static List<Routine> Routines = new List<Routine>();
        private static List<KeyValuePair<float, Action>> Scheduled = new List<KeyValuePair<float, Action>>();
        private static HashSet<Tuple<Collider2D, Collider2D>> Contacts = new HashSet<Tuple<Collider2D, Collider2D>>();
        private static Dictionary<string, MethodInfo> Messages = new Dictionary<string, MethodInfo>();
        private static Touch[] PendingTouches = new Touch[0];
        private static bool Running;
        private static int FrameCount;

        /// <summary>
        /// Exceptions thrown by scripts: logged and kept, and the frame goes on, as in the engine.
        /// </summary>
        public static List<Exception> Exceptions = new List<Exception>();

        /// <summary>
        /// Runs one frame of 1 / Application.targetFrameRate seconds (60 a second when unset).
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            Time.deltaTime = Time.smoothDeltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            if (!Running)
            {
                // The scene is loaded: every active script wakes before any starts.
                Running = true;
                foreach (GameObject go in Scene.ToList())
                {
                    AwakeActive(go);
                }
            }
            foreach (var due in Scheduled.Where(s => s.Key <= Time.time).ToList())
            {
                Scheduled.Remove(due);
                Guard(due.Value);
            }
            foreach (MonoBehaviour script in Scripts().Where(s => s.Awoken && !s.Started).ToList())
            {
                script.Started = true;
                var routine = Send(script, "Start") as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(script, routine);
                }
            }
            if (Physics2D.autoSimulation)
            {
                Triggers();
            }
            Input.touches = PendingTouches;
            PendingTouches = new Touch[0];
            foreach (Touch touch in Input.touches)
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero);
                if (hit.collider != null)
                {
                    SendToObject(hit.collider.gameObject, "OnMouseDown");
                }
            }
            foreach (MonoBehaviour script in Scripts().Where(s => s.Started).ToList())
            {
                Send(script, "Update");
            }
            foreach (Routine routine in Routines.ToList())
            {
                if (routine.Owner == null || !routine.Owner.gameObject.activeInHierarchy)
                {
                    Routines.Remove(routine);
                }
                else if (routine.Frame < FrameCount && routine.Ready())
                {
                    Step(routine);
                }
            }
            Input.touches = new Touch[0];
            foreach (Object obj in Doomed.ToList())
            {
                Remove(obj);
            }
            Doomed.Clear();
        }

        /// <summary>
        /// A finger touches the screen at this point during the next frame.
        /// </summary>
        public static void Tap(Vector2 screenPosition)
        {
            PendingTouches = new[] { new Touch { phase = TouchPhase.Began, position = screenPosition } };
        }

        /// <summary>
        /// The application quits: every active script gets OnApplicationQuit.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour script in Scripts().ToList())
            {
                Send(script, "OnApplicationQuit");
            }
        }

        /// <summary>
        /// Calls a service's answer on the main thread, after the given seconds of game time (at the
        /// earliest on the next frame).
        /// </summary>
        internal static void Invoke(float delay, Action action)
        {
            Scheduled.Add(new KeyValuePair<float, Action>(Time.time + Math.Max(delay, 0.0001f), action));
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return Scene.Where(go => go.activeInHierarchy);
        }

        internal static IEnumerable<MonoBehaviour> Scripts()
        {
            return Object.FindObjectsOfType<MonoBehaviour>();
        }

        /// <summary>
        /// Once the scene runs, a script wakes as soon as its object is active.
        /// </summary>
        internal static void AwakeActive(GameObject go)
        {
            if (!Running || !Scene.Contains(go))
            {
                return;
            }
            foreach (Transform t in go.transform.Hierarchy())
            {
                foreach (MonoBehaviour script in t.gameObject.Components.OfType<MonoBehaviour>().ToList())
                {
                    if (!script.Awoken && t.gameObject.activeInHierarchy)
                    {
                        script.Awoken = true;
                        Send(script, "Awake");
                    }
                }
            }
        }

        /// <summary>
        /// Takes a prefab's hierarchy out of the scene: it becomes an asset.
        /// </summary>
        internal static void MakeAsset(GameObject go)
        {
            foreach (Transform t in go.transform.Hierarchy())
            {
                Scene.Remove(t.gameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            Doomed.Add(obj);
        }

        /// <summary>
        /// Takes a destroyed object out of the scene; each of its scripts that woke gets OnDestroy.
        /// </summary>
        private static void Remove(Object obj)
        {
            if (obj.IsDestroyed)
            {
                return;
            }
            var go = obj as GameObject;
            IEnumerable<Component> parts = go == null ? new[] { (Component)obj } : go.transform.Hierarchy().SelectMany(t => t.gameObject.Components);
            foreach (MonoBehaviour script in parts.OfType<MonoBehaviour>().Where(s => s.Awoken).ToList())
            {
                Send(script, "OnDestroy");
            }
            if (go == null)
            {
                var component = (Component)obj;
                component.gameObject.Components.Remove(component);
                component.IsDestroyed = true;
                return;
            }
            go.transform.parent = null;
            foreach (Transform t in go.transform.Hierarchy().ToList())
            {
                Scene.Remove(t.gameObject);
                t.gameObject.IsDestroyed = true;
                t.gameObject.Components.ForEach(c => c.IsDestroyed = true);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            if (Step(routine))
            {
                Routines.Add(routine);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield; false when it has ended.
        /// </summary>
        private static bool Step(Routine routine)
        {
            routine.Frame = FrameCount;
            bool more = false;
            Guard(() => more = routine.Body.MoveNext());
            if (!more)
            {
                Routines.Remove(routine);
                return false;
            }
            routine.Wait = routine.Body.Current;
            var seconds = routine.Wait as WaitForSeconds;
            routine.ResumeAt = Time.time + (seconds == null ? 0f : seconds.Seconds);
            return true;
        }

        private static void Triggers()
        {
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
            var touching = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b))
                    {
                        var pair = Tuple.Create(a, b);
                        touching.Add(pair);
                        if (!Contacts.Contains(pair))
                        {
                            SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                            SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                        }
                    }
                }
            }
            Contacts = touching;
        }

        private static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour script in go.Components.OfType<MonoBehaviour>().ToList())
            {
                Send(script, message, args);
            }
        }

        /// <summary>
        /// Calls the script's method of that name, private or public, if it has one.
        /// </summary>
        private static object Send(MonoBehaviour script, string message, params object[] args)
        {
            string key = script.GetType().FullName + "." + message;
            MethodInfo method;
            if (!Messages.TryGetValue(key, out method))
            {
                for (Type type = script.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                Messages[key] = method;
            }
            object result = null;
            if (method != null)
            {
                Guard(() => result = method.Invoke(script, args));
            }
            return result;
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Exceptions.Add(cause);
                Console.Error.WriteLine(cause);
            }
        }

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public object Wait;
            public float ResumeAt;
            public int Frame;

            public bool Ready()
            {
                var custom = Wait as CustomYieldInstruction;
                return custom != null ? !custom.keepWaiting : Time.time >= ResumeAt;
            }
        }
    }

    public class WaitForSeconds
    {
        internal float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// A coroutine that yields one of these waits while keepWaiting is true.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
