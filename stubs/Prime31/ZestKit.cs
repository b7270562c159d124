// Stand-in for Prime31 ZestKit: tweens move their value over the stand-in engine's simulated time (one updater
// object in the scene), with delay, loops, easing and completion handlers; TweenParty runs several as one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Prime31.ZestKit
{
    /// <summary>
    /// Only ten curves; the real ZestKit EaseType also has sine, expo, elastic, bounce and other
    /// families, which this stub cannot name.
    /// </summary>
    public enum EaseType
    {
        Linear,
        QuadIn,
        QuadOut,
        QuadInOut,
        CubicIn,
        CubicOut,
        CubicInOut,
        QuintIn,
        QuintOut,
        QuintInOut
    }

    public enum LoopType
    {
        None,
        RestartFromBeginning,
        PingPong
    }

    public interface ITweenable
    {
        bool tick();
        void stop(bool bringToCompletion = false);
        object getTargetObject();
    }

    public interface ITween<T> : ITweenable
    {
        ITween<T> setDelay(float delay);
        ITween<T> setLoops(LoopType loopType, int loops = 1, float delayBetweenLoops = 0f);
        ITween<T> setEaseType(EaseType easeType);
        ITween<T> setCompletionHandler(Action<ITween<T>> completionHandler);
        ITween<T> start();
        IEnumerator waitForCompletion();
    }

    public class Tween<T> : ITween<T>
    {
        private readonly object target;
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T to;
        private readonly float duration;
        private T from;
        private float delay;
        private float delayBetweenLoops;
        private float elapsed;
        private int loopsLeft;
        private LoopType loopType;
        private EaseType easeType;
        private bool running;
        private bool forward = true;
        private Action<ITween<T>> completion;

        public Tween(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T to, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.to = to;
            this.duration = duration;
        }

        public ITween<T> setFrom(T value)
        {
            from = value;
            hasFrom = true;
            return this;
        }

        private bool hasFrom;

        public ITween<T> setDelay(float value) { delay = value; return this; }

        public ITween<T> setLoops(LoopType type, int loops = 1, float betweenLoops = 0f)
        {
            loopType = type;
            loopsLeft = loops;
            delayBetweenLoops = betweenLoops;
            return this;
        }

        public ITween<T> setEaseType(EaseType type) { easeType = type; return this; }
        public ITween<T> setCompletionHandler(Action<ITween<T>> handler) { completion = handler; return this; }

        public virtual ITween<T> start()
        {
            if (!hasFrom)
            {
                from = getter();
            }
            elapsed = -delay;
            running = true;
            ZestKit.instance.addTween(this);
            return this;
        }

        public IEnumerator waitForCompletion()
        {
            while (running)
            {
                yield return null;
            }
        }

        public object getTargetObject() { return target; }

        public void stop(bool bringToCompletion = false)
        {
            if (!running)
            {
                return;
            }
            running = false;
            ZestKit.instance.removeTween(this);
            if (bringToCompletion)
            {
                setter(forward ? to : from);
                if (completion != null)
                {
                    completion(this);
                }
            }
        }

        /// <summary>Moves the value by one frame; true once the tween has finished.</summary>
        public bool tick()
        {
            if (!running)
            {
                return true;
            }
            if (target is UnityEngine.Object && (UnityEngine.Object)target == null)
            {
                running = false;
                return true;
            }
            elapsed += Time.deltaTime;
            if (elapsed < 0)
            {
                return false;
            }
            var t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
            var eased = Ease(easeType, t);
            setter(forward ? lerp(from, to, eased) : lerp(to, from, eased));
            if (t < 1f)
            {
                return false;
            }
            if (loopType != LoopType.None && loopsLeft > 0)
            {
                if (loopType == LoopType.PingPong)
                {
                    forward = !forward;
                    if (forward)
                    {
                        loopsLeft--;
                    }
                }
                else
                {
                    loopsLeft--;
                }
                elapsed = -delayBetweenLoops;
                if (loopsLeft > 0 || !forward)
                {
                    return false;
                }
            }
            running = false;
            if (completion != null)
            {
                completion(this);
            }
            return true;
        }

        private static float Ease(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.QuadIn: return t * t;
                case EaseType.QuadOut: return t * (2 - t);
                case EaseType.QuadInOut: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case EaseType.CubicIn: return t * t * t;
                case EaseType.CubicOut: return 1 + (t - 1) * (t - 1) * (t - 1);
                case EaseType.CubicInOut: return t < 0.5f ? 4 * t * t * t : 1 + 4 * (t - 1) * (t - 1) * (t - 1);
                case EaseType.QuintIn: return t * t * t * t * t;
                case EaseType.QuintOut: return 1 + (float)Math.Pow(t - 1, 5);
                case EaseType.QuintInOut: return t < 0.5f ? 16 * (float)Math.Pow(t, 5) : 1 + 16 * (float)Math.Pow(t - 1, 5);
                default: return t;
            }
        }
    }

    /// <summary>Runs several tweens as one over its own duration, driving each to its end.</summary>
    public class TweenParty : Tween<float>
    {
        private readonly List<ITweenable> tweens = new List<ITweenable>();

        public TweenParty(float duration) : this(duration, new float[1]) { }

        private TweenParty(float duration, float[] box) : base(null, () => box[0], v => box[0] = v, (a, b, t) => a + (b - a) * t, 1f, duration)
        {
            setCompletionHandler(t => { });
        }

        public TweenParty addTween(ITweenable tween)
        {
            tweens.Add(tween);
            return this;
        }

        public override ITween<float> start()
        {
            foreach (var tween in tweens)
            {
                var starter = tween.GetType().GetMethod("start", Type.EmptyTypes);
                starter.Invoke(tween, null);
            }
            return base.start();
        }
    }

    public class ZestKit
    {
        private static ZestKit singleton;
        private readonly List<ITweenable> active = new List<ITweenable>();

        public static ZestKit instance { get { return singleton ?? (singleton = new ZestKit()); } }

        public void addTween(ITweenable tween)
        {
            if (!active.Contains(tween))
            {
                active.Add(tween);
            }
            Updater.Ensure();
        }

        public void removeTween(ITweenable tween) { active.Remove(tween); }

        public List<ITweenable> allTweensWithTarget(object target)
        {
            return active.Where(t => Equals(t.getTargetObject(), target)).ToList();
        }

        public void stopAllTweensWithTarget(object target, bool bringToCompletion = false)
        {
            foreach (var tween in allTweensWithTarget(target))
            {
                tween.stop(bringToCompletion);
            }
        }

        internal void Tick()
        {
            foreach (var tween in active.ToList())
            {
                if (tween.tick())
                {
                    active.Remove(tween);
                }
            }
        }

        /// <summary>The scene object that ticks the tweens each frame.</summary>
        private class Updater : MonoBehaviour
        {
            private static Updater current;

            internal static void Ensure()
            {
                if (current == null)
                {
                    var go = new GameObject("ZestKit");
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<Updater>();
                }
            }

            private void Update() { instance.Tick(); }
        }
    }

    public static class PropertyTweens
    {
        public static ITween<Color> colorPropertyTo(object self, string propertyName, Color from, Color to, float duration)
        {
            var property = self.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var tween = new Tween<Color>(self, () => (Color)property.GetValue(self), v => property.SetValue(self, v), Color.Lerp, to, duration);
            tween.setFrom(from);
            return tween;
        }
    }

    public static class ZestKitExtensions
    {
        private static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

        public static ITween<Vector3> ZKlocalScaleTo(this Transform self, Vector3 to, float duration)
        {
            return new Tween<Vector3>(self, () => self.localScale, v => self.localScale = v, LerpUnclamped, to, duration);
        }

        public static ITween<Vector3> ZKpositionTo(this Transform self, Vector3 to, float duration)
        {
            return new Tween<Vector3>(self, () => self.position, v => self.position = v, LerpUnclamped, to, duration);
        }

        public static ITween<Vector3> ZKlocalPositionTo(this Transform self, Vector3 to, float duration)
        {
            return new Tween<Vector3>(self, () => self.localPosition, v => self.localPosition = v, LerpUnclamped, to, duration);
        }

        public static ITween<Vector3> ZKlocalEulersTo(this Transform self, Vector3 to, float duration)
        {
            return new Tween<Vector3>(self, () => self.localEulerAngles, v => self.localEulerAngles = v, LerpUnclamped, to, duration);
        }

        public static ITween<Quaternion> ZKlocalRotationTo(this Transform self, Quaternion to, float duration)
        {
            return new Tween<Quaternion>(self, () => self.localRotation, v => self.localRotation = v, Quaternion.Lerp, to, duration);
        }

        public static ITween<float> ZKalphaTo(this CanvasGroup self, float to, float duration)
        {
            return new Tween<float>(self, () => self.alpha, v => self.alpha = v, (a, b, t) => a + (b - a) * t, to, duration);
        }
    }
}
