// Stand-in for the Unity engine's time, touch input, camera and 2D physics: boxes for colliders, a
// point query for Raycast, and trigger entries found by the engine loop each frame.
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }
    }

    /// <summary>
    /// An orthographic camera: the screen (pixelWidth x pixelHeight) shows orthographicSize world
    /// units above and below the camera's position.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 1080;
        public int pixelHeight = 1920;

        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Object.FindObjectOfType<Camera>() is Camera c && c.CompareTag("MainCamera") ? c : null; }
        }

        private float UnitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(
                transform.position.x + (position.x - pixelWidth / 2f) * UnitsPerPixel,
                transform.position.y + (position.y - pixelHeight / 2f) * UnitsPerPixel,
                position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(
                (position.x - transform.position.x) / UnitsPerPixel + pixelWidth / 2f,
                (position.y - transform.position.y) / UnitsPerPixel + pixelHeight / 2f,
                position.z);
        }
    }

    /// <summary>
    /// A box of the given size around its object's position.
    /// </summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1f, 1f);
        public bool isTrigger;

        internal bool Contains(Vector2 point)
        {
            Vector3 center = transform.position;
            return System.Math.Abs(point.x - center.x) <= size.x / 2f && System.Math.Abs(point.y - center.y) <= size.y / 2f;
        }

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return System.Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2f && System.Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static bool autoSimulation = true;

        /// <summary>
        /// With a zero direction: the collider under the point, the nearest to the camera (lowest z)
        /// first, then the newest.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D hit = Object.FindObjectsOfType<Collider2D>().Where(c => c.Contains(origin))
                .Reverse().OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }
    }
}
