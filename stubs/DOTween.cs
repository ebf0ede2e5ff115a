// Stand-in for DOTween (DG.Tweening), not the real package: tweens, sequences, loops, eases and
// shakes, stepped each frame by a hidden object's Update, with only the members the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases exist here, whereas DOTween offers many more.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InExpo }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, paused, done;
        internal Action begin, end;
        internal Action<float> apply;

        /// <summary>Completes or kills the tween.</summary>
        internal void Finish()
        {
            if (done) return;
            done = true;
            end?.Invoke();
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Puts the tween where it is at this time from its start.</summary>
        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            time = Math.Max(0, Math.Min(time, FullDuration));
            int loop = duration > 0 ? (int)(time / duration) : 0;
            if (loops > 0) loop = Math.Min(loop, loops - 1);
            float part = duration > 0 ? (time - loop * duration) / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) part = 1 - part;
            apply?.Invoke(Evaluate(part));
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                default: return t * (2 - t);
            }
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> parts = new List<(float, Tween)>();

        internal Sequence()
        {
            ease = Ease.Linear;
            apply = f =>
            {
                float time = f * duration;
                foreach ((float start, Tween t) in parts)
                    if (t.started || time >= start) t.Goto(time - start);
            };
            end = () => parts.ForEach(p => p.tween.Finish());
        }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(parts.Count == 0 ? 0 : parts[parts.Count - 1].start, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            parts.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }
    }

    /// <summary>Waits until the tween completes or is killed.</summary>
    class TweenWait : CustomYieldInstruction
    {
        internal Tween tween;
        public override bool keepWaiting => tween != null && !tween.done;
    }

    /// <summary>The hidden object's script that steps the tweens.</summary>
    class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Step(Time.deltaTime * DOTween.timeScale);
    }

    public static class DOTween
    {
        public static float timeScale = 1;
        internal static List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        /// <summary>
        /// Init ignores its arguments and does nothing here, whereas DOTween's Init applies the
        /// recycling, safe-mode and logging settings and returns an object for further settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            Make(null, getter, setter, endValue, duration);

        internal static T Add<T>(T t) where T : Tween
        {
            if (!runner)
            {
                runner = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runner);
                runner.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        /// <summary>A tween from the getter's value, read on the first step, to endValue.</summary>
        internal static Tweener Make(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            var t = new Tweener { target = target, duration = duration };
            Vector3 start = default;
            t.begin = () =>
            {
                start = getter();
                if (t.relative) endValue += start;
            };
            t.apply = f => setter(start + (endValue - start) * f);
            if (duration > 0) return Add(t);
            t.Goto(0);
            t.done = true;
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && !o) t.Finish();
                if (t.done || t.paused) continue;
                t.elapsed += dt;
                t.Goto(t.elapsed);
                if (t.elapsed + EngineHost.TimeSlack >= t.FullDuration) t.Finish();
            }
            tweens.RemoveAll(t => t.done);
        }

        internal static void ForTarget(object target, Action<Tween> act)
        {
            foreach (Tween t in tweens.Where(t => t.target == target).ToArray()) act(t);
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            t?.Finish();
        }

        public static float Duration(this Tween t) => t == null ? 0 : t.FullDuration;
        public static YieldInstruction WaitForCompletion(this Tween t) => new TweenWait { tween = t };

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null) t.relative = true;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            DOTween.Make(t, () => t.position, v => t.position = v, end, duration);

        public static Tweener DOMoveX(this Transform t, float end, float duration) =>
            DOTween.Make(t, () => t.position, v => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(end, 0), duration);

        public static Tweener DOMoveY(this Transform t, float end, float duration) =>
            DOTween.Make(t, () => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z), new Vector3(0, end), duration);

        // Sets only the y of the position that is the transform's own, leaving any shake on top.
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            DOTween.Make(t, () => t.local, v => t.local.y = v.y, new Vector3(0, end), duration);

        public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
            DOTween.Make(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration);

        /// <summary>
        /// mode is ignored here, and the euler angles are interpolated straight from their current
        /// values. In DOTween, RotateMode.Fast takes the shortest way, and FastBeyond360 lets a
        /// rotation go past 360 degrees.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration);

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            DOTween.Make(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            DOTween.Make(t, () => t.localScale, v => t.localScale = new Vector3(t.localScale.x, v.y, t.localScale.z), new Vector3(0, end), duration);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            DOTween.Make(g, () => new Vector3(g.color.a, 0), v => g.color = new Color(g.color.r, g.color.g, g.color.b, v.x), new Vector3(end, 0), duration);

        /// <summary>
        /// vibrato random offsets a second, each up to strength and shrinking to nothing where
        /// fadeOut; each takes back the one before it, and the last is taken back at the end.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // randomness and snapping are ignored here, and each offset is drawn independently on
            // every axis. In DOTween, randomness limits how far each shake's direction may turn,
            // and snapping rounds the values to whole numbers.
            var tw = new Tweener { target = t, duration = duration, ease = Ease.Linear };
            Vector3 offset = Vector3.zero;
            int step = -1;
            tw.apply = f =>
            {
                int now = (int)(f * duration * vibrato);
                if (now == step && f < 1) return;
                step = now;
                float r = f >= 1 ? 0 : strength * (fadeOut ? 1 - f : 1);
                t.shake -= offset;
                offset = r == 0 ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r));
                t.shake += offset;
            };
            tw.end = () => t.shake -= offset;
            return DOTween.Add(tw);
        }

        public static void DOKill(this Component c) => DOTween.ForTarget(c, t => t.Finish());
        public static void DOPause(this Component c) => DOTween.ForTarget(c, t => t.paused = true);
    }
}
