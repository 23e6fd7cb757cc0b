// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour): scene objects, their components and prefab cloning. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of scene objects and assets. A destroyed object compares equal to null, as in the engine.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool IsDestroyed;

        /// <summary>
        /// Clones the whole hierarchy of a prefab or scene object into the scene and wakes the clone.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneHierarchy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            // Before the first Engine.Frame the clone's scripts do not wake here; Unity calls
            // Awake of active scripts during Instantiate.
            Engine.AwakeActive(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            // One scene is ever loaded, so every object already outlives it.
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Looks only through components, so FindObjectsOfType<GameObject>() gives an empty
            // array, unlike Unity, which returns the active objects.
            return Engine.ActiveObjects().SelectMany(go => go.Components).OfType<T>().ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsDestroyed;
            bool bNull = (object)b == null || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Returns just the name; Unity appends the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActiveSilently(source.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.Components.Where(c => !(c is Transform)))
            {
                map[component] = copy.AddComponentSilently(component.GetType());
            }
            foreach (Transform child in source.transform.Children.ToList())
            {
                CloneHierarchy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Copies the public and serialized fields; references to parts of the original point at the
        /// clone's own parts.
        /// </summary>
        private static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                    {
                        object value = field.GetValue(source);
                        object mapped;
                        if (value != null && map.TryGetValue(value, out mapped))
                        {
                            value = mapped;
                        }
                        // Arrays and lists are shared by reference between original and clone;
                        // Unity gives the clone its own copies of serialized collections.
                        field.SetValue(copy, value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks a private field that the engine saves and copies with its object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public sealed class GameObject : Object
    {
        internal List<Component> Components = new List<Component>();
        private bool Active = true;
        public string tag = "Untagged";

        /// <summary>
        /// A new object joins the scene, as in the engine.
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            Components.Add(transform);
            Engine.Scene.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return Active; } }

        public bool activeInHierarchy
        {
            get { return Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only wakes scripts not yet woken; unlike Unity, no OnEnable or OnDisable is sent.
        /// </summary>
        public void SetActive(bool value)
        {
            Active = value;
            Engine.AwakeActive(this);
        }

        internal void SetActiveSilently(bool value)
        {
            Active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)AddComponentSilently(typeof(T));
            Engine.AwakeActive(this);
            return component;
        }

        internal Component AddComponentSilently(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>
        /// Includes components on inactive children; Unity's GetComponentsInChildren&lt;T&gt;()
        /// skips them by default.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return transform.Hierarchy().SelectMany(t => t.gameObject.Components).OfType<T>().ToArray();
        }

        /// <summary>
        /// An unknown tag gives an empty array here; Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.ActiveObjects().Where(go => go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default(T);
        }
    }

    /// <summary>
    /// Position, rotation and scale of an object; a child's position follows its parent's.
    /// </summary>
    public class Transform : Component
    {
        private Transform Parent;
        internal List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            // Only parent positions are added up; Unity also applies the parents' rotation and
            // scale.
            get { return Parent == null ? localPosition : Parent.position + localPosition; }
            set { localPosition = Parent == null ? value : value + Parent.position * -1f; }
        }

        public Transform parent
        {
            get { return Parent; }
            set
            {
                if (Parent != null)
                {
                    Parent.Children.Remove(this);
                }
                // The local position stays, so the world position moves with the new parent;
                // Unity's parent setter keeps the world position.
                Parent = value;
                if (Parent != null)
                {
                    Parent.Children.Add(this);
                }
            }
        }

        internal IEnumerable<Transform> Hierarchy()
        {
            yield return this;
            foreach (Transform child in Children.ToList())
            {
                foreach (Transform t in child.Hierarchy())
                {
                    yield return t;
                }
            }
        }
    }

    /// <summary>
    /// A script on an object: the engine sends it Awake, Start, Update and the other messages by name.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool Awoken;
        internal bool Started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }
}
