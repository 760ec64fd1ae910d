// Stand-in for the game engine's player loop: scene load, messages found by name, coroutines,
// invokes, the fixed-step frame and end-of-frame destroys. The host and the tests step it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static int frame;

        /// <summary>Every printed line (notes are the host's; logs, prints of the stand-ins) goes here.</summary>
        public static Action<string> output = Console.WriteLine;

        public static void Print(string line)
        {
            output(line);
        }

        /// <summary>A fresh, empty world: no objects, time 0, no input.</summary>
        public static void Reset()
        {
            all.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            frame = 0;
            Time.time = 0;
            Input.Reset();
            Physics2D.Reset();
            AudioListener.volume = 1;
            Social.Active = null;
            GooglePlayGames.PlayGamesPlatform.Reset();
            Advertisements.Advertisement.Reset();
            Purchasing.UnityPurchasing.Reset();
        }

        /// <summary>Keeps an object out of the world, as a prefab asset or a scene still being built.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.asset = true;
        }

        /// <summary>Loads a built scene: Awake and OnEnable, types in the given order first (the engine's script order).</summary>
        public static void Load(GameObject root, params Type[] order)
        {
            root.asset = false;
            var comps = root.GetComponentsInChildren<Component>().ToList();
            var sorted = comps.OrderBy(c =>
            {
                int i = Array.IndexOf(order, c.GetType());
                return i < 0 ? order.Length : i;
            }).ToList();
            foreach (Component c in sorted)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    c.Wake();
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name, args), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                }
                methods[(type, name, args)] = found;
            }
            return found;
        }

        // Calls a message by name; an exception is logged and the loop goes on, as in the engine.
        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m != null)
            {
                Call(() => m.Invoke(c, args));
            }
        }

        internal static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Debug.LogException(e);
            }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed)
                    {
                        Send(c, message, args);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Component owner)
        {
            coroutines.RemoveAll(c => c.owner == owner);
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved = false;
                Call(() => moved = top.MoveNext());
                if (!coroutines.Contains(co))
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.waitFrame = frame;
                if (y is WaitForSeconds w)
                {
                    co.waitUntil = Time.time + w.seconds;
                }
                return;
            }
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool fixedPhase)
        {
            if (co.wait is WaitForFixedUpdate)
            {
                return fixedPhase;
            }
            if (fixedPhase)
            {
                return false;
            }
            if (co.wait is WaitForSeconds)
            {
                return Time.time >= co.waitUntil;
            }
            return frame > co.waitFrame;
        }

        static void RunCoroutines(bool fixedPhase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (coroutines.Contains(co) && Ready(co, fixedPhase))
                {
                    Advance(co);
                }
            }
        }

        static IEnumerable<Component> Live()
        {
            foreach (GameObject go in all.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (!c.destroyed && c.onEnableCalled)
                        {
                            yield return c;
                        }
                    }
                }
            }
        }

        // Start runs once before a script's first update.
        static void RunStarts()
        {
            foreach (Component c in Live().ToArray())
            {
                if (c is MonoBehaviour mb && !mb.started && !c.destroyed && c.onEnableCalled)
                {
                    mb.started = true;
                    Send(c, "Start");
                }
            }
        }

        static void Message(string message)
        {
            foreach (Component c in Live().ToArray())
            {
                if (!c.destroyed && c.onEnableCalled && (!(c is MonoBehaviour mb) || mb.started))
                {
                    Send(c, message);
                }
            }
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, invokes, animators, LateUpdate, destroys.</summary>
        public static void Step()
        {
            // Each Step runs exactly one FixedUpdate and one physics step before Update. Unity
            // instead runs as many fixed steps per frame as real time calls for, possibly none.
            RunStarts();
            Message("FixedUpdate");
            Physics2D.Step(Time.fixedDeltaTime);
            RunCoroutines(true);
            RunStarts();
            Message("Update");
            RunCoroutines(false);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.at <= Time.time + 0.0001f && invokes.Contains(inv))
                {
                    if (inv.repeat < 0)
                    {
                        invokes.Remove(inv);
                    }
                    else
                    {
                        inv.at += Math.Max(inv.repeat, Time.fixedDeltaTime);
                    }
                    if (!inv.owner.destroyed)
                    {
                        MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
                        Call(() => m.Invoke(inv.owner, null));
                    }
                }
            }
            foreach (Component c in Live().ToArray())
            {
                if (c is Animator a)
                {
                    a.Advance();
                }
            }
            Message("LateUpdate");
            DestroyQueued();
            frame++;
            // Time.time is the frame count times the 0.02 fixed step, rounded to four places, so
            // frame 3 gives 0.06. Unity's Time.time follows real elapsed time instead.
            Time.time = (float)Math.Round(frame * (double)Time.fixedDeltaTime, 4);
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed)
                {
                    continue;
                }
                if (o is GameObject go)
                {
                    if (go.activeInHierarchy)
                    {
                        go.Deactivate();
                    }
                    if (go.transform.parent != null)
                    {
                        go.transform.parent.children.Remove(go.transform);
                    }
                    DestroyTree(go);
                }
                else if (o is Component c)
                {
                    c.Sleep();
                    Send(c, "OnDestroy");
                    Kill(c);
                    c.gameObject.components.Remove(c);
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                Kill(c);
            }
            go.destroyed = true;
            all.Remove(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            StopCoroutines(c);
            invokes.RemoveAll(i => i.owner == c);
        }

        /// <summary>End of the program: OnApplicationQuit to every active script.</summary>
        public static void Quit()
        {
            Message("OnApplicationQuit");
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }
}
