// Stand-in for DOTween (DG.Tweening): the shortcut tweens on transforms, each with the transform as its target.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return new Tweener(target, duration, () => start = target.localScale,
                t => target.localScale = Vector3.LerpUnclamped(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// DOTween's version also takes an optional snapping flag that rounds to integers; there is
        /// none here.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return LocalMoveAxis(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return LocalMoveAxis(target, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return LocalMoveAxis(target, 2, endValue, duration);
        }

        static Tweener LocalMoveAxis(Transform target, int axis, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.localPosition[axis], t =>
            {
                var p = target.localPosition;
                p[axis] = Mathf.LerpUnclamped(start, endValue, t);
                target.localPosition = p;
            });
        }

        // Fast takes the shortest way to the end angles; FastBeyond360 turns through the whole difference.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = default, end = endValue;
            return new Tweener(target, duration, () =>
            {
                start = target.localEulerAngles;
                if (mode == RotateMode.Fast)
                    for (int i = 0; i < 3; i++) end[i] = start[i] + Mathf.DeltaAngle(start[i], endValue[i]);
            }, t => target.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(start, end, t)));
        }

        /// <summary>
        /// Returns nothing here, while DOTween's DOKill returns how many tweens it killed and takes
        /// an optional flag to complete them first.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.KillTarget(target);
        }
    }
}
