// Stand-in for DOTween (DG.Tweening): tweens run on the frame driver, moving a value from its start to its end over the duration with the ease.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween's Ease has many more values and begins with Unset, so Linear is 0 here but 1 there.
    /// Only these four curves are computed in Goto.
    /// </summary>
    public enum Ease { Linear, OutQuad, InSine, InOutQuad }
    /// <summary>
    /// DOTween's LoopType also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object Target;
        internal Object Owner;
        internal float Duration, Delay, DelayElapsed, Position;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease = Ease.OutQuad;
        internal bool Unscaled, Playing = true, Backwards, AutoKill = true, Started;
        internal Action Startup;
        internal Action<float> Apply;
        internal Action Completed, StepCompleted;

        float End { get { return Loops < 0 ? float.PositiveInfinity : Duration * Loops; } }
        int CompletedLoops { get { return Duration <= 0 ? Math.Max(Loops, 1) : (int)(Math.Min(Position, End) / Duration); } }

        internal void Step(float dt)
        {
            if (!Playing) return;
            if (!Backwards && DelayElapsed < Delay)
            {
                DelayElapsed += dt;
                if (DelayElapsed < Delay) return;
                dt = DelayElapsed - Delay;
                DelayElapsed = Delay;
            }
            int before = CompletedLoops;
            if (Backwards)
            {
                Goto(Math.Max(0f, Position - dt));
                if (Position > 0f) return;
                Playing = false;
                StepCompleted?.Invoke();
                return;
            }
            Goto(Duration <= 0 ? End : Math.Min(End, Position + dt));
            for (int i = before; i < CompletedLoops; i++) StepCompleted?.Invoke();
            if (Position < End) return;
            Playing = false;
            Completed?.Invoke();
            if (AutoKill) TweenManager.Tweens.Remove(this);
        }

        internal void Goto(float position)
        {
            if (!Started) { Started = true; Startup(); }
            Position = position;
            float fraction = 1f;
            if (Duration > 0)
            {
                int loop = (int)(position / Duration);
                if (Loops > 0 && loop >= Loops) loop = Loops - 1;
                fraction = Mathf.Clamp01((position - loop * Duration) / Duration);
                if (LoopType == LoopType.Yoyo && loop % 2 == 1) fraction = 1f - fraction;
            }
            Apply(Ease == Ease.Linear ? fraction : Ease == Ease.InSine ? 1f - MathF.Cos(fraction * MathF.PI / 2f)
                : Ease == Ease.InOutQuad ? (fraction < 0.5f ? 2f * fraction * fraction : 1f - 2f * (1f - fraction) * (1f - fraction)) : -fraction * (fraction - 2f));
        }

        public void Rewind(bool includeDelay)
        {
            Playing = Backwards = false;
            if (includeDelay) DelayElapsed = 0;
            Goto(0);
        }

        /// <summary>
        /// DOTween's Kill takes a complete flag and runs the tween's kill callback. This stub only
        /// removes the tween from the list, with no callbacks.
        /// </summary>
        public void Kill() { TweenManager.Tweens.Remove(this); }

        public void PlayForward() { Backwards = false; Playing = Position < End; }
        internal void PlayBackwards() { Backwards = true; Playing = Position > 0; }
    }

    public class Tweener : Tween
    {
        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var tween = new Tweener { Target = target, Duration = duration };
            T start = default(T);
            tween.Startup = () => start = get();
            tween.Apply = f => set(lerp(start, end, f));
            return TweenManager.Add(tween);
        }

        internal static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return To(target, get, set, end, duration, (a, b, f) => a + (b - a) * f);
        }

        internal static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return To(target, get, set, end, duration, (a, b, f) => a + (b - a) * f);
        }

        internal static Tweener To(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return To(target, get, set, end, duration, (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f));
        }
    }

    static class TweenManager
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        static DOTweenComponent _driver;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!_driver)
            {
                Tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _driver = go.AddComponent<DOTweenComponent>();
            }
            Tweens.Add(tween);
            return tween;
        }

        internal static void Update()
        {
            foreach (var t in Tweens.ToArray())
            {
                if (!Tweens.Contains(t)) continue;
                if (t.Target is Object o && !o || !ReferenceEquals(t.Owner, null) && !t.Owner) { Tweens.Remove(t); continue; }
                t.Step(t.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update() { TweenManager.Update(); }
    }
}
