// Stand-in for DOTween (DG.Tweening): the shortcut tweens on UI graphics and canvas groups, each with the component as its target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensionsUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.alpha,
                t => target.alpha = Mathf.LerpUnclamped(start, endValue, t));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, t =>
            {
                var c = target.color;
                c.a = Mathf.LerpUnclamped(start, endValue, t);
                target.color = c;
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = default;
            return new Tweener(target, duration, () => start = target.color,
                t => target.color = Color.LerpUnclamped(start, endValue, t));
        }
    }
}
