// Stand-in for the Unity engine (UnityEngine), not Unity itself: the objects, components and the
// MonoBehaviour life cycle, with only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // Unity's null rules: a destroyed object equals null and is false as a bool.
        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The object goes at the end of the frame: OnDisable and OnDestroy run, then it equals null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj && !PlayerLoop.destroyQueue.Contains(obj))
            {
                PlayerLoop.destroyQueue.Add(obj);
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            return GameObject.all.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && c);
        }

        /// <summary>
        /// Makes an instance of a prefab under the parent, then activates it as Unity does.
        /// </summary>
        public static GameObject Instantiate(GameObject prefab, Transform parent)
        {
            // Only a prefab has build, so copying an object that is already in the scene throws
            // here, while Unity can copy any object.
            GameObject go = prefab.build();
            go.name = prefab.name;
            go.transform.parent = parent;
            // This always activates the copy, even from a prefab that builds inactive, while Unity
            // gives the copy the prefab's own active state.
            go.SetActive(true);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        /// <summary>Set on a prefab only: builds a new, inactive instance.</summary>
        internal readonly Func<GameObject> build;

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        /// <summary>A prefab: an asset outside the scene that Instantiate copies.</summary>
        internal GameObject(string name, Func<GameObject> build)
        {
            this.name = name;
            this.build = build;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && transform != null && activeInHierarchy)
            {
                behaviour.Activate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Propagate(value);
            }
        }

        /// <summary>Runs Awake, OnEnable or OnDisable down the tree whose active state changed.</summary>
        internal void Propagate(bool active)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (active)
                {
                    behaviour.Activate();
                }
                else if (behaviour.enabled && behaviour.awoken)
                {
                    behaviour.Call("OnDisable");
                }
            }
            foreach (var child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Propagate(active);
                }
            }
        }

        public static GameObject Find(string name)
        {
            // This compares the whole name only, while Unity also takes a path with slashes that
            // names a child under its parent.
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A component with no method of that name is passed over without a word, because
            // PlayerLoop.Call just returns, while Unity by default logs an error when no component
            // receives the message.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children)
            {
                Collect(child, found);
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get { return mParent; }
            // The local position, scale and angles stay as they are, while Unity's parent setter
            // keeps the world pose and changes the local values to match.
            set
            {
                bool was = gameObject.activeInHierarchy;
                if (mParent != null)
                {
                    mParent.children.Remove(this);
                }
                mParent = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                if (was != gameObject.activeInHierarchy)
                {
                    gameObject.Propagate(!was);
                }
            }
        }
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                {
                    behaviour.Call(value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    /// <summary>
    /// Its messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy and any sent one) are found
    /// by name, as Unity finds them.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled)
            {
                Call("OnEnable");
            }
        }

        internal void Call(string methodName, object value = null)
        {
            PlayerLoop.Call(this, methodName, value);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, at = Time.time + time });
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitFor;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
