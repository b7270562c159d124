// Stand-in for the Unity engine's time, coroutines, Invoke and yield instructions, run by Standin.Engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Standin;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            realtimeSinceStartup += seconds;
            // deltaTime is the frame's seconds times timeScale with no upper bound here, whereas
            // Unity caps it at Time.maximumDeltaTime.
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string methodName;
        internal object waitingOn;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;

        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
    }
}

namespace UnityEngine.Standin
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, methodName = methodName, steppedFrame = Time.frameCount };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in running.Where(c => (owner == null || c.owner == owner) && which(c)).ToList())
            {
                c.done = true;
                running.Remove(c);
            }
        }

        /// <summary>Resumes the coroutines whose wait is over: after Update, or at the end of the frame.</summary>
        internal static void Step(bool endOfFrame)
        {
            foreach (var c in running.ToList())
            {
                if (c.done || c.steppedFrame == Time.frameCount && !(c.waitingOn is WaitForEndOfFrame))
                {
                    continue;
                }
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    running.Remove(c);
                    continue;
                }
                if (Ready(c, endOfFrame))
                {
                    c.steppedFrame = Time.frameCount;
                    Advance(c);
                }
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            var wait = c.waitingOn;
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= c.resumeAt - 1e-5f;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).done;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            return true;
        }

        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    c.stack.Clear();
                }
                if (!moved)
                {
                    if (c.stack.Count > 0)
                    {
                        c.stack.Pop();
                    }
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        running.Remove(c);
                    }
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = current;
                var seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    c.resumeAt = Time.time + seconds.seconds;
                }
                return;
            }
        }
    }

    internal static class Invokes
    {
        private class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => e.Owner == owner && (method == null || e.Method == method));
        }

        internal static void Run()
        {
            foreach (var e in entries.Where(e => e.Due <= Time.time + 1e-5f).ToList())
            {
                if (e.Owner == null)
                {
                    entries.Remove(e);
                    continue;
                }
                // A repeat rate of zero or less makes InvokeRepeating a single call in this stub,
                // while Unity throws for a repeat rate that small.
                if (e.Repeat > 0)
                {
                    e.Due += e.Repeat;
                }
                else
                {
                    entries.Remove(e);
                }
                Engine.CallByName(e.Owner, e.Method, null, true);
            }
        }
    }
}
