// Stand-in for Unity's player loop (part of the UnityEngine stand-in): runs frames of game time
// (Start, Update, coroutines, invokes, then the frame's destroys), presses keys and quits. The
// example and the tests drive the game only through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;

        /// <summary>Exceptions that scripts threw; Unity logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        /// <summary>True once the program has quit.</summary>
        public static bool quit;

        internal struct Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float at;
        }

        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;
        private static bool quitAsked;

        public static void Frame()
        {
            frame++;
            // Each frame lasts exactly FrameTime of game time, while Unity's deltaTime follows how
            // long the real frame took.
            Time.deltaTime = FrameTime;
            Time.time = (float)(frame * (double)FrameTime);

            var behaviours = GameObject.all.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && Runs(behaviour))
                {
                    behaviour.Call("Update");
                }
            }

            foreach (var co in coroutines.ToArray())
            {
                if (co.frame < frame && (co.waitFor == null
                    || co.waitFor is WaitForSeconds && Time.time >= co.resumeAt - 0.0001f
                    || co.waitFor is Coroutine inner && inner.done))
                {
                    Step(co);
                }
            }
            foreach (var due in invokes.Where(i => Time.time >= i.at - 0.0001f).ToArray())
            {
                invokes.Remove(due);
                if (due.owner)
                {
                    due.owner.Call(due.method);
                }
            }
            foreach (var co in coroutines.Where(c => c.waitFor is WaitForEndOfFrame).ToArray())
            {
                Step(co);
            }

            DestroyQueued();
            keysDown.Clear();
            if (quitAsked)
            {
                Quit();
            }
        }

        /// <summary>Runs the frames of that many seconds of game time, stopping if the program quits.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !quit; i++)
            {
                Frame();
            }
        }

        /// <summary>Holds the key down for one frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            Frame();
        }

        /// <summary>Asks the program to quit at the end of this frame.</summary>
        public static void AskQuit()
        {
            quitAsked = true;
        }

        /// <summary>Destroys every object, as quitting does, so that each OnDestroy runs.</summary>
        public static void Quit()
        {
            // No OnApplicationQuit is sent first, while Unity sends it to every object before it
            // quits.
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null).ToArray())
            {
                Object.Destroy(go);
            }
            DestroyQueued();
            quit = true;
        }

        /// <summary>Quits and sets the clock back to 0, so that a new scene starts as a new run.</summary>
        public static void Restart()
        {
            Quit();
            coroutines.Clear();
            invokes.Clear();
            keysDown.Clear();
            errors.Clear();
            frame = 0;
            Time.time = 0;
            quit = quitAsked = false;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine, frame = -1 };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>Runs a coroutine to its next yield; it stops with its object.</summary>
        private static void Step(Coroutine co)
        {
            bool more = false;
            // A coroutine started on an inactive object ends here with no message, while Unity
            // refuses to start it and logs an error.
            if (co.owner && co.owner.gameObject.activeInHierarchy)
            {
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Log(e);
                }
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            co.waitFor = co.routine.Current;
            co.frame = frame;
            if (co.waitFor is WaitForSeconds wait)
            {
                co.resumeAt = Time.time + wait.seconds;
            }
        }

        internal static void Call(MonoBehaviour target, string name, object value)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            if (method == null)
            {
                return;
            }
            var parameters = method.GetParameters();
            try
            {
                method.Invoke(target, parameters.Length == 0 ? null
                    : new[] { value == null || parameters[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, parameters[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        private static void Log(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        private static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!obj)
                {
                    continue;
                }
                if (obj is GameObject go)
                {
                    if (go.activeInHierarchy)
                    {
                        go.SetActive(false);
                    }
                    DestroyTree(go);
                    go.transform.parent = null;
                    continue;
                }
                var component = (Component)obj;
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    if (behaviour.enabled && component.gameObject.activeInHierarchy)
                    {
                        behaviour.Call("OnDisable");
                    }
                    behaviour.Call("OnDestroy");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var component in go.components)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    behaviour.Call("OnDestroy");
                }
                component.destroyed = true;
            }
            go.destroyed = true;
            GameObject.all.Remove(go);
            foreach (var child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }
    }
}
