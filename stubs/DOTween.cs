// Stand-in for DOTween, not the package: value tweens that run, eased, on the engine stand-in's
// frame loop, with the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    public delegate void TweenCallback();

    public enum Ease { Linear, InOutQuad, OutQuint }

    public class Tweener
    {
        private readonly DOGetter<Color> getter;
        private readonly DOSetter<Color> setter;
        private readonly Color end;
        private readonly float duration;
        private Color start;
        private float delay;
        private float elapsed;
        private bool started;
        /// <summary>
        /// A tween with no SetEase call keeps Linear, the enum's first value, whereas DOTween's
        /// default ease is OutQuad.
        /// </summary>
        private Ease ease;
        private TweenCallback onStart;
        private TweenCallback onComplete;

        internal object Target { get; private set; }

        internal Tweener(DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetTarget(object target)
        {
            Target = target;
            return this;
        }

        public Tweener OnStart(TweenCallback action)
        {
            onStart = action;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// The start value is taken when the delay has passed. Returns true when the tween has ended.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                start = getter();
                onStart?.Invoke();
            }
            var t = duration <= 0 ? 1f : Math.Min((elapsed - delay) / duration, 1f);
            setter(Color.Lerp(start, end, Eased(t)));
            if (t < 1f)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }

        internal void Finish(bool withCallbacks)
        {
            setter(end);
            if (withCallbacks)
            {
                if (!started)
                {
                    onStart?.Invoke();
                }
                onComplete?.Invoke();
            }
        }

        private float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.OutQuint:
                    return 1 - (float)Math.Pow(1 - t, 5);
                default:
                    return t;
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> running = new List<Tweener>();

        static DOTween()
        {
            Player.Tweens += deltaTime =>
            {
                foreach (var tween in running.ToList().Where(t => t.Step(deltaTime)))
                {
                    running.Remove(tween);
                }
            };
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            var tween = new Tweener(getter, setter, endValue, duration);
            running.Add(tween);
            return tween;
        }

        /// <summary>
        /// Completes the tweens whose target is the given object: each jumps to its end value, runs
        /// its callbacks if asked, and stops. Answers how many were completed.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            // This stub matches only a tween's target, and it has no way to set an id; DOTween
            // also completes tweens whose id equals the argument.
            var matching = running.Where(t => t.Target != null && t.Target.Equals(targetOrId)).ToList();
            foreach (var tween in matching)
            {
                running.Remove(tween);
                tween.Finish(withCallbacks);
            }
            return matching.Count;
        }
    }
}
