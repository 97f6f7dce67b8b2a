// Stand-in for DOTween (DG.Tweening): tweens that move a value over the engine's frames, end on their end value and
// call OnComplete; a Sequence runs its parts on its own timeline.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    // OutQuad is the ease a tween has when none is set.
    public enum Ease { Linear, InSine, OutSine, OutQuad }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object _target;
        internal float _delay, _duration;
        internal int _loops = 1;
        internal Ease _ease = Ease.OutQuad;
        internal Func<float, float> _easeCurve;
        internal Action _onComplete;
        internal bool _playing = true, _killed, _complete, _nested, _started, _autoKill = true;
        internal float _position;

        internal float FullDuration { get { return _loops < 0 ? float.PositiveInfinity : _delay + _duration * _loops; } }

        internal abstract void Startup();
        internal abstract void Apply(float eased, bool forward);

        // Moves the tween to a time on its own timeline (delay included), applies the value and, on reaching the end,
        // calls OnComplete once.
        internal void Goto(float position)
        {
            bool forward = position >= _position;
            int loop = LoopAt(_position);
            _position = Mathf.Clamp(position, 0f, FullDuration);
            // A step past the end of a loop first finishes that loop, then goes back to the start of the next.
            if (forward && _started && LoopAt(_position) > loop)
            {
                Apply(EaseAt(1f), true);
                forward = false;
            }
            if (_position < FullDuration) _complete = false;
            if (_position < _delay)
            {
                if (_started) Apply(EaseAt(0f), false);
                return;
            }
            if (!_started)
            {
                _started = true;
                Startup();
            }
            float t = _position - _delay;
            float fraction = _duration <= 0f || _position >= FullDuration ? 1f : (t % _duration) / _duration;
            Apply(EaseAt(fraction), forward);
            if (_position >= FullDuration && !_complete)
            {
                _complete = true;
                _playing = false;
                if (_onComplete != null) _onComplete();
            }
        }

        int LoopAt(float position)
        {
            return _duration <= 0f ? 0 : (int)Math.Floor(Math.Max(0f, position - _delay) / _duration);
        }

        float EaseAt(float t)
        {
            if (_easeCurve != null) return _easeCurve(t);
            switch (_ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                default: return t * (2f - t);
            }
        }

        internal virtual void Kill()
        {
            _killed = true;
            _playing = false;
            DOTween.Remove(this);
        }
    }

    // A tween of one value between its start (read when the tween starts) and its end.
    public class Tweener : Tween
    {
        readonly Action _startup;
        readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            _target = target;
            _duration = duration;
            _startup = startup;
            _apply = apply;
            DOTween.Add(this);
        }

        internal override void Startup() { _startup(); }

        internal override void Apply(float eased, bool forward) { _apply(eased); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _parts = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            _ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween tween)
        {
            return Insert(_duration, tween);
        }

        public Sequence AppendInterval(float interval)
        {
            _duration += interval;
            return this;
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween._nested = true;
            tween._playing = false;
            DOTween.Remove(tween);
            _parts.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            _duration = Math.Max(_duration, atPosition + Math.Max(tween.FullDuration, 0f));
            return this;
        }

        internal override void Startup() { }

        // Going back, the parts already started are first put back in reverse order, so the earliest part's start values
        // win; then the parts whose time has come are moved in order, so a later part in progress wins over an earlier one.
        internal override void Apply(float eased, bool forward)
        {
            // At the end every part is put at its own end, whatever the rounding of the times.
            float time = eased >= 1f ? float.MaxValue : eased * _duration;
            if (!forward)
                for (int i = _parts.Count - 1; i >= 0; i--)
                {
                    var tween = _parts[i].Value;
                    if (!tween._killed && tween._started) tween.Goto(Math.Max(0f, time - _parts[i].Key));
                }
            foreach (var part in _parts)
            {
                float local = time - part.Key;
                if (!part.Value._killed && local >= 0f) part.Value.Goto(local);
            }
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (var part in _parts) part.Value.Kill();
        }
    }

    // Drives the tweens from the engine's frames.
    sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Step(Time.deltaTime); }
    }

    public static class DOTween
    {
        static readonly List<Tween> _active = new List<Tween>();
        static DOTweenComponent _driver;

        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(null, duration, () => start = getter(), t => setter(Mathf.LerpUnclamped(start, endValue, t)));
        }

        internal static void Add(Tween tween)
        {
            if (_driver == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _driver = go.AddComponent<DOTweenComponent>();
            }
            _active.Add(tween);
        }

        internal static void Remove(Tween tween) { _active.Remove(tween); }

        // A completed tween is killed, as tweens are by default, unless its auto-kill is off.
        internal static void Step(float deltaTime)
        {
            foreach (var tween in _active.ToArray())
            {
                if (tween._killed || !tween._playing || tween._complete) continue;
                tween.Goto(tween._position + deltaTime);
                if (tween._complete && tween._autoKill) tween.Kill();
            }
        }

        internal static void KillTarget(object target)
        {
            foreach (var tween in _active.ToArray())
                if (ReferenceEquals(tween._target, target)) tween.Kill();
        }
    }
}
