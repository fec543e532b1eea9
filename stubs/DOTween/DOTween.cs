// A replacement for the DOTween tween library (DG.Tweening), written from this project's calls:
// tweens over game time, advanced each frame by a hidden driver object, with only the members
// the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T pNewValue);

    public enum Ease { Linear, InCubic, OutBack, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }

    public abstract class Tween
    {
        internal const float Eps = 1e-5f;

        public TweenCallback onComplete;
        public TweenCallback onUpdate;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal float elapsed;     // play time over all loops
        internal bool started;
        internal bool active = true;
        internal bool over;         // a Sequence with nothing left to run
        internal float born;        // Time.time when made: it starts on a later frame
        internal Object target;     // none for ToAlpha and Sequence
        internal float at;          // start in its Sequence's timeline

        internal float Full { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }
        internal bool Alive { get { return (object)target == null || target != null; } }

        // Shows the play between two positions within one loop (0..duration).
        internal abstract void Render(float from, float to);

        // Moves the play head to time, passing each loop turn on the way, either way.
        internal void Goto(float time)
        {
            started = true;
            float prev = elapsed;
            elapsed = time;
            if (duration <= 0)
            {
                Render(0, 0);
                return;
            }
            bool fwd = time >= prev;
            int a = LoopOf(prev), b = LoopOf(time);
            for (int i = a; fwd ? i <= b : i >= b; i += fwd ? 1 : -1)
            {
                float lo = i * duration;
                float from = i == a ? prev - lo : (fwd ? 0 : duration);
                float to = i == b ? time - lo : (fwd ? duration : 0);
                if (i != a && loopType == LoopType.Restart)
                {
                    Render(fwd ? duration : 0, fwd ? 0 : duration);
                }
                Render(Map(i, from), Map(i, to));
            }
        }

        int LoopOf(float time)
        {
            return loops > 0 && time >= Full - Eps ? loops - 1 : (int)(time / duration);
        }

        float Map(int loop, float t)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - t : t;
        }

        // One frame of a tween the driver runs; false once it is over.
        internal bool Update(float dt)
        {
            if (!active || !Alive)
            {
                active = false;
                return false;
            }
            float time = elapsed + dt;
            bool done = duration <= 0 || time >= Full - Eps;
            Goto(done ? (duration <= 0 ? 0 : Full) : time);
            if (!active)
            {
                return false;
            }
            Call(onUpdate);
            if (done || over)
            {
                active = false;
                Call(onComplete);
                return false;
            }
            if (loops < 0 && elapsed >= 2 * duration)
            {
                elapsed -= 2 * duration * (float)Math.Floor(elapsed / (2 * duration));
            }
            return true;
        }

        // A callback's exception is logged, as the library does, and the play goes on.
        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Func<Action<float>> setup;     // reads the start value, gives the setter of progress
        Action<float> apply;

        // The first render reads the start value.
        internal override void Render(float from, float to)
        {
            apply = apply ?? setup();
            apply(Eased(ease, to >= duration - Eps ? 1 : to / duration));
        }

        static float Eased(Ease e, float t)
        {
            float u = t - 1;
            return e == Ease.Linear ? t : e == Ease.InCubic ? t * t * t : e == Ease.OutBack ? u * u * (2.70158f * u + 1.70158f) + 1 : t * (2 - t);
        }
    }

    // Its timeline is linear; nested tweens start when the timeline first reaches them.
    public class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();

        internal override void Render(float from, float to)
        {
            bool back = to < from;
            for (int k = 0; k < items.Count; k++)
            {
                Tween c = items[back ? items.Count - 1 - k : k];
                if (c.active && !c.Alive)
                {
                    c.active = false;
                }
                if (!c.active || (!c.started && to < c.at - Eps))
                {
                    continue;
                }
                float full = c.Full;
                float ct = Math.Max(0, Math.Min(full, to - c.at));
                float prev = c.started ? c.elapsed : -1;
                if (ct == prev)
                {
                    continue;
                }
                c.Goto(ct);
                Call(c.onUpdate);
                if (ct >= full - Eps && prev < full - Eps)
                {
                    Call(c.onComplete);
                }
            }
            over = !items.Exists(c => c.active);
        }
    }

    // The hidden driver: advances every live tween each frame.
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            t.born = Time.time;
            tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.born < Time.time && !t.Update(Time.deltaTime))
                {
                    tweens.Remove(t);
                }
            }
        }

        void OnDestroy()
        {
            tweens.Clear();
            if (instance == this)
            {
                instance = null;
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return DOTweenComponent.Add(new Sequence());
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return ShortcutExtensions.Float(null, duration, () => getter().a, a =>
            {
                Color c = getter();
                c.a = a;
                setter(c);
            }, endValue);
        }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener Make(Object target, float duration, Func<Action<float>> setup)
        {
            return DOTweenComponent.Add(new Tweener { target = target, duration = duration, setup = setup });
        }

        internal static float Lerp(float a, float b, float p)
        {
            return p == 1 ? b : a + (b - a) * p;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return p == 1 ? b : a + (b - a) * p;
        }

        // A value read at start and written each step through the delegates.
        internal static Tweener Float(Object target, float duration, DOGetter<float> get, DOSetter<float> set, float end)
        {
            return Make(target, duration, () =>
            {
                float a = get();
                return p => set(Lerp(a, end, p));
            });
        }

        static Tweener Vec(Object target, float duration, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end)
        {
            return Make(target, duration, () =>
            {
                Vector3 a = get();
                return p => set(Lerp(a, end, p));
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vec(target, duration, () => target.position, v => target.position = v, endValue);
        }

        // The one-axis moves leave the other axes as they are at each step.
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vec(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localPosition.z, z => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, z), endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vec(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        // Fast takes the short way on each axis; FastBeyond360 turns by the whole difference
        // from the current angles (read back 0..360) to the end as given.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, duration, () =>
            {
                Vector3 a = target.eulerAngles;
                Vector3 b = endValue;
                if (mode == RotateMode.Fast)
                {
                    b = a + new Vector3(Short(endValue.x - a.x), Short(endValue.y - a.y), Short(endValue.z - a.z));
                }
                return p =>
                {
                    Vector3 v = Lerp(a, b, p);
                    target.rotation = Quaternion.Euler(v.x % 360, v.y % 360, v.z % 360);
                };
            });
        }

        static float Short(float d)
        {
            return ((d % 360) + 540) % 360 - 180;
        }

        // Runs from the target's position at start through the points, at an even speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, int resolution = 10)
        {
            return Make(target, duration, () =>
            {
                var pts = new List<Vector3>(path);
                if (pts.Count == 0 || pts[0] != target.position)
                {
                    pts.Insert(0, target.position);
                }
                int steps = pathType == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
                var samples = new List<Vector3>();
                for (int i = 0; i + 1 < pts.Count; i++)
                {
                    for (int k = 0; k < steps; k++)
                    {
                        samples.Add(steps == 1 ? pts[i] : CatmullRom(pts, i, k / (float)steps));
                    }
                }
                samples.Add(pts[pts.Count - 1]);
                var len = new float[samples.Count];
                for (int i = 1; i < samples.Count; i++)
                {
                    len[i] = len[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
                }
                return p => target.position = Along(samples, len, p);
            });
        }

        static Vector3 CatmullRom(List<Vector3> pts, int i, float t)
        {
            Vector3 p0 = pts[Math.Max(0, i - 1)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(pts.Count - 1, i + 2)];
            return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t));
        }

        static Vector3 Along(List<Vector3> samples, float[] len, float p)
        {
            float total = len[len.Length - 1];
            if (p >= 1 || total <= 0)
            {
                return samples[samples.Count - 1];
            }
            float d = Math.Max(0, p) * total;
            int j = 1;
            while (j < len.Length - 1 && len[j] < d)
            {
                j++;
            }
            float seg = len[j] - len[j - 1];
            return Vector3.Lerp(samples[j - 1], samples[j], seg <= 0 ? 1 : (d - len[j - 1]) / seg);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Insert(s.duration, t);
        }

        // The tween is then run by the Sequence's timeline only.
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            DOTweenComponent.tweens.Remove(t);
            t.at = atPosition;
            s.items.Insert(s.items.FindLastIndex(c => c.at <= atPosition) + 1, t);
            s.duration = Math.Max(s.duration, atPosition + t.Full);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Stops every tween on the target without completing it.
        public static void DOKill(this Component target)
        {
            // This stub returns nothing and has no complete flag. DOTween's DOKill on a Component
            // returns how many tweens it killed and takes an optional complete argument.
            foreach (Tween t in DOTweenComponent.tweens)
            {
                if ((object)t.target == target)
                {
                    t.Kill();
                }
            }
        }

        // Stops the tween without completing it; nothing on a null tween.
        public static void Kill(this Tween t, bool complete = false)
        {
            // The complete argument is ignored in this stub. In DOTween, Kill(true) completes the
            // tween first, setting its end state and firing OnComplete.
            if (t != null)
            {
                t.active = false;
            }
        }
    }
}
