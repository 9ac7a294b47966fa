// Replacement for DOTween's shortcut methods (its core and UI modules), written from this game's
// calls: each tween has its component as target, so DOKill and DOTween.Kill find it by that.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);

        /// <summary>Writes integers, with thousands separators unless addThousandsSeparator is false.</summary>
        public static Tweener DOCounter(this Text target, int fromValue, int endValue, float duration, bool addThousandsSeparator = true) {
            int value = fromValue;
            return DOTween.To<int, NoOptions>(() => value, v => target.text = (value = v).ToString(addThousandsSeparator ? "N0" : "D", System.Globalization.CultureInfo.InvariantCulture), endValue, duration,
                                              (a, b, t) => (int)System.Math.Round(a + (b - a) * (double)t), (a, b) => a + b)
                          .SetTarget(target);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration).SetTarget(target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localPosition.x, x => target.localPosition.x = x, endValue, duration).SetTarget(target);

        public static Tweener DOOffset(this Material target, Vector2 endValue, int propertyID, float duration) =>
            DOTween.To(() => target.GetTextureOffset(propertyID), v => target.SetTextureOffset(propertyID, v), endValue, duration)
                   .SetTarget(target);

        /// <summary>Moves about the start value by up to strength, less as it goes, and ends on the start value.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90) =>
            DOTween.To<Vector3, NoOptions>(() => target.localScale, v => target.localScale = v, Vector3.zero, duration,
                                          (start, end, t) => start + Shake() * (strength * (1 - t)), (a, b) => a + b)
                   .SetRelative().SetTarget(target);

        /// <summary>
        /// Vibrato, randomness, snapping and fadeOut are ignored here: the offset is redrawn at
        /// random each frame and always shrinks to zero, unlike DOTween, which uses them and keeps
        /// full strength when fadeOut is false.
        /// </summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10,
                                               float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            DOTween.To<Vector2, NoOptions>(() => target.anchoredPosition, v => target.anchoredPosition = v, Vector2.zero, duration,
                                          (start, end, t) => start + (Vector2)Shake() * (strength * (1 - t)), (a, b) => a + b)
                   .SetRelative().SetTarget(target);

        static Vector3 Shake() => new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));

        /// <summary>
        /// Returns nothing in this stub, while DOTween's DOKill returns the number of tweens it
        /// killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
