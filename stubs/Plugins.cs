// Stand-ins for three plug-ins: DOTween (DG.Tweening), whose tweens change their values over the
// engine stand-in's frames and whose editor-made DOTweenAnimation prints what it plays; the soft-shadow
// renderer (SFPolygon); and the share sheet (NativeShare).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        internal static readonly List<Tween> all = new();
        internal Component target;
        internal float duration, elapsed;
        internal bool unscaled;
        internal Action<float> apply;

        // True once the tween has reached its end value.
        internal bool Step(float dt)
        {
            elapsed += dt;
            float t = duration > 0 ? Math.Min(1, elapsed / duration) : 1;
            apply(t);
            return t >= 1;
        }
    }

    public static class ShortcutExtensions
    {
        static readonly System.Random Random = new();

        static Tween Start(Component target, float duration, Action<float> apply)
        {
            var tween = new Tween { target = target, duration = duration, apply = apply };
            if (!tween.Step(0)) Tween.all.Add(tween);
            return tween;
        }

        static float Lerp(float a, float b, float t) => t < 1 ? a + (b - a) * t : b;

        public static Tween SetUpdate(this Tween tween, bool unscaledTime)
        {
            tween.unscaled = unscaledTime;
            return tween;
        }

        public static Tween DOFade(this CanvasGroup group, float to, float duration)
        {
            float start = group.alpha;
            return Start(group, duration, t => group.alpha = Lerp(start, to, t));
        }

        public static Tween DOFade(this Image image, float to, float duration)
        {
            var start = image.color;
            return Start(image, duration, t => image.color = start with { a = Lerp(start.a, to, t) });
        }

        public static Tween DOColor(this Text text, Color to, float duration)
        {
            var start = text.color;
            return Start(text, duration, t => text.color =
                new Color(Lerp(start.r, to.r, t), Lerp(start.g, to.g, t), Lerp(start.b, to.b, t), Lerp(start.a, to.a, t)));
        }

        /// <summary>
        /// Unlike DOTween, vibrato and randomness are ignored here; the transform jumps to a new
        /// random offset of up to strength on each axis every step and returns home at the end.
        /// </summary>
        public static Tween DOShakePosition(this Transform transform, float duration, float strength, int vibrato, float randomness)
        {
            var home = transform.position;
            float Offset() => (float)(Random.NextDouble() * 2 - 1) * strength;
            return Start(transform, duration, t => transform.position = t < 1 ? home + new Vector3(Offset(), Offset()) : home);
        }

        // With complete, each tween first jumps to its end value.
        public static void DOKill(this Component target, bool complete = false)
        {
            foreach (var tween in Tween.all.FindAll(t => t.target == target))
            {
                if (complete) tween.apply(1);
                Tween.all.Remove(tween);
            }
        }
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "", played;

        public void DORestart() => DORestartById(id);

        /// <summary>
        /// Only records and prints the id; unlike DOTween's DOTweenAnimation, no tween is
        /// restarted.
        /// </summary>
        public void DORestartById(string animationId)
        {
            played = animationId;
            Console.WriteLine($"[tween] {name} {animationId}");
        }
    }
}

public class SFPolygon : UnityEngine.Component { public float opacity; }

public class NativeShare
{
    string _text;

    public void SetText(string text) => _text = text;
    public void Share() => Console.WriteLine("[share] " + _text);
}
