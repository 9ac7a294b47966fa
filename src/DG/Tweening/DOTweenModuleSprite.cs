using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using UnityEngine;
#pragma warning disable 1591

namespace DG.Tweening
{
    // ===================================================================================
    // METHODS ---------------------------------------------------------------------------

    /// <summary>
    /// Options:
    /// Nothing
    /// </summary>
    public static class DOTweenModuleSprite
    {
        // ===================================================================================
        // METHODS ---------------------------------------------------------------------------

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            // SetTarget lets DOKill and other target-filtered calls find this tween through the
            // SpriteRenderer.
            TweenerCore<Color, Color, ColorOptions> t = DOTween.To(() => target.color, x => target.color = x, endValue, duration);
            t.SetTarget(target);
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            // ToAlpha changes only the alpha channel, so RGB stays as the sprite had it.
            TweenerCore<Color, Color, ColorOptions> t = DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration);
            t.SetTarget(target);
            return t;
        }

        /// <summary>Tweens a SpriteRenderer's color using the given gradient
        /// and duration (seconds). Also stores the spriteRenderer as the tween's target
        /// so it can be used for filtered operations</summary>
        public static Sequence DOGradientColor(this SpriteRenderer target, Gradient gradient, float duration)
        {
            Sequence s = DOTween.Sequence();
            GradientColorKey[] colors = gradient.colorKeys;
            // If the only key is at time 0, the colour is set and the sequence stays empty.
            int len = colors.Length;
            for (int i = 0; i < len; i++) {
                GradientColorKey c = colors[i];
                // A key at time 0 is applied instantly rather than tweened. A first key after 0
                // instead tweens from the current colour.
                if (i == 0 && c.time <= 0) {
                    // Set first color at the beginning of the sequence
                    target.color = c.color;
                    continue;
                }
                // Append interval
                float intervalDuration = i == len - 1 // Last one
                    ? duration - s.Duration(false) // Add eventual leftover (caused by float to int rounding) to last duration
                    : duration * (i == 0 ? c.time : c.time - colors[i - 1].time);
                // Each step lasts duration times the gap between keys, and the last step takes
                // whatever remains so the total equals duration. Example: duration 2 with keys at
                // 0, 0.5 and 1 sets the first colour, then runs 1 s and 2 - 1 = 1 s.
                s.Append(target.DOColor(c.color, intervalDuration).SetEase(Ease.Linear));
            }
            s.SetTarget(target);
            return s;
        }

        /// <summary>Tweens a SpriteRenderer's color BY the given value.
        /// Also stores the spriteRenderer as the tween's target so it can be used for filtered operations</summary>
        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
        {
            // Works on the difference: it tweens from zero to endValue minus the current colour
            // and adds each update's increment. Several blendable tweens on one sprite therefore
            // sum instead of overriding each other. Example: red 0.2 toward 1.0 tweens a delta of
            // 0.8.
            endValue = endValue - target.color;
            Color to = new Color(0, 0, 0, 0);
            return DOTween.To(() => to, x => {
                    Color diff = x - to;
                    to = x;
                    target.color += diff;
                }, endValue, duration)
                .Blendable().SetTarget(target);
        }
    }
}
