// Stand-in for DOTween (DG.Tweening), a tween library: a small working one. Tweens move, scale and fade their
// targets over their duration with their ease, each frame from a behaviour of their own, then call OnComplete;
// a tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    /// <summary>
    /// Only a few of DOTween's eases exist here, so their numeric values differ from the library's.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public delegate void TweenCallback();

    public class Tween {
        internal Component target;
        internal Action<float> apply;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true;

        internal void Update(float dt) {
            if (target == null) { active = false; return; }
            elapsed += dt;
            float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
            apply(Evaluate(t));
            if (t < 1) return;
            active = false;
            onComplete?.Invoke();
        }

        float Evaluate(float t) {
            if (ease == Ease.Linear) return t;
            float power = ease >= Ease.InCubic ? 3 : 2;
            string name = ease.ToString();
            if (name.StartsWith("InOut")) return t < 0.5f ? Mathf.Pow(2 * t, power) / 2 : 1 - Mathf.Pow(2 - 2 * t, power) / 2;
            return name.StartsWith("In") ? Mathf.Pow(t, power) : 1 - Mathf.Pow(1 - t, power);
        }
    }

    public class Tweener : Tween { }

    class Completion : YieldInstruction {
        readonly Tween tween;
        public Completion(Tween tween) { this.tween = tween; }
        internal override bool keepWaiting => tween.active;
    }

    public static class DOTween {
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        class Runner : MonoBehaviour {
            void Update() {
                foreach (Tween t in tweens.ToArray()) {
                    t.Update(Time.deltaTime);
                    if (!t.active) tweens.Remove(t);
                }
            }
        }

        /// <summary>
        /// Init ignores its arguments and does nothing, unlike DOTween, where Init sets up the
        /// library. Here the first tween, in To, makes the runner instead.
        /// </summary>
        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly) { }

        internal static Tweener To(Component target, Action<float> apply, float duration) {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<Runner>();
            Tweener t = new Tweener { target = target, apply = apply, duration = duration };
            tweens.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) {
            Vector3 start = target.position;
            return DOTween.To(target, t => target.position = Vector3.LerpUnclamped(start, endValue, t), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
            Vector3 start = target.localScale;
            return DOTween.To(target, t => target.localScale = Vector3.LerpUnclamped(start, endValue, t), duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration) {
            Color start = target.color;
            return DOTween.To(target, t => target.color = new Color(start.r, start.g, start.b, start.a + (endValue - start.a) * t), duration);
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions {
        public static YieldInstruction WaitForCompletion(this Tween t) => new Completion(t);
    }
}
