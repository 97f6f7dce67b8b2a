// Stand-in for DOTween (DG.Tweening): the settings and controls called on tweens.
using System;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t._ease = ease; t._easeCurve = null; return t; }

        public static T SetEase<T>(this T t, UnityEngine.AnimationCurve curve) where T : Tween { t._easeCurve = curve.Evaluate; return t; }

        // -1 loops forever; 0 plays once, like 1.
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t._loops = loops == 0 ? 1 : loops; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t._delay = delay; return t; }

        public static T OnComplete<T>(this T t, Action action) where T : Tween { t._onComplete = action; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t._autoKill = autoKillOnCompletion; return t; }

        // Recycling only saves allocations in the real library; nothing to keep here.
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (!t._killed) t._playing = true; return t; }

        public static T Pause<T>(this T t) where T : Tween { t._playing = false; return t; }

        public static void Kill(this Tween t) { if (!t._killed) t.Kill(); }

        public static bool IsPlaying(this Tween t) { return !t._killed && t._playing && !t._complete; }

        public static void Restart(this Tween t)
        {
            if (t._killed) return;
            t.Goto(0f);
            t._playing = true;
        }

        // Back to the start values, paused. With includeDelay false the tween waits out its delay again when played.
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t._killed) return;
            t.Goto(0f);
            t._playing = false;
        }
    }
}
