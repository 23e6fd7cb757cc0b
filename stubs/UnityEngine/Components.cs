// Stand-in for the Unity engine's rendering and audio components: they keep their state (sprite,
// colour, animator parameters, what plays) so that it can be read, and draw or sound nothing; a
// sound is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    /// <summary>
    /// Keeps its bools and how many times each trigger was set since the last Rebind.
    /// </summary>
    public class Animator : Component
    {
        private Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        private Dictionary<string, int> Triggers = new Dictionary<string, int>();

        public void SetBool(string name, bool value)
        {
            Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return Bools.TryGetValue(name, out value) && value;
        }

        public void SetTrigger(string name)
        {
            Triggers[name] = GetTrigger(name) + 1;
        }

        /// <summary>
        /// How many times the trigger was set since the last Rebind.
        /// </summary>
        public int GetTrigger(string name)
        {
            int count;
            return Triggers.TryGetValue(name, out count) ? count : 0;
        }

        public void Rebind()
        {
            Bools.Clear();
            Triggers.Clear();
        }

        public override string ToString()
        {
            return string.Join(" ", Bools.Where(b => b.Value).Select(b => b.Key + "=True")
                .Concat(Triggers.Select(t => t.Key + "x" + t.Value)));
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (AudioListener.volume > 0f)
            {
                Console.WriteLine("[sound] " + clip);
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
