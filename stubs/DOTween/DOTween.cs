// Stand-in for DOTween (DG.Tweening): the tweens the game calls, linear, advanced each frame by a runner
// object in the scene, with OnComplete and DOKill. Not DOTween's code; written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal void Finish()
        {
            apply(1f);
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenRunner runner;

        internal static Tween To(object target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            var tween = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween))
                    continue;
                if (tween.target is UnityEngine.Object owner && owner == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                if (tween.elapsed < tween.duration)
                {
                    // Progress here is linear in time, while DOTween's default ease is OutQuad, so
                    // real tweens move faster at the start and slow down toward the end.
                    tween.apply(tween.elapsed / tween.duration);
                    continue;
                }
                tweens.Remove(tween);
                tween.Finish();
            }
        }

        internal static void Kill(object target, bool complete)
        {
            foreach (var tween in tweens.Where(t => t.target == target).ToArray())
            {
                tweens.Remove(tween);
                if (complete)
                    tween.Finish();
            }
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private void Update() => DOTween.Step(Time.deltaTime);
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localScale;
            return DOTween.To(target, duration, t => target.localScale = Vector3.LerpUnclamped(start, endValue, t));
        }

        public static Tween DOScaleY(this Transform target, float endValue, float duration)
        {
            var start = target.localScale;
            return DOTween.To(target, duration, t => target.localScale = new Vector3(target.localScale.x, Mathf.Lerp(start.y, endValue, t), target.localScale.z));
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localPosition;
            return DOTween.To(target, duration, t => target.localPosition = Vector3.LerpUnclamped(start, endValue, t));
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            var start = target.localPosition;
            return DOTween.To(target, duration, t => target.localPosition = new Vector3(Mathf.Lerp(start.x, endValue, t), target.localPosition.y, target.localPosition.z));
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.eulerAngles;
            // The Euler angles are lerped one by one, so going from 350 to 10 degrees turns 340
            // degrees the long way round, while DOTween's default Fast mode takes the shortest
            // rotation.
            return DOTween.To(target, duration, t => target.rotation = Quaternion.Euler(Vector3.LerpUnclamped(start, endValue, t)));
        }

        // Shakes the scale around where it was and ends back there.
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var start = target.localScale;
            // The elasticity argument is ignored in this stub; in DOTween it sets how far the
            // punch swings back past the start.
            return DOTween.To(target, duration, t => target.localScale = start + punch * (Mathf.Sin(t * vibrato * Mathf.PI) * (1f - t)));
        }

        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            var start = target.color.a;
            return DOTween.To(target, duration, t => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(start, endValue, t)));
        }

        public static void DOKill(this Transform target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
