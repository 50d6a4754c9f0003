// Stand-in for DOTween's DG.Tweening.Tween and Tweener (DOTween not available here).
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A running animation. It is stepped every frame by DG.Tweening.Core.DOTweenComponent: it
    /// waits out its delay, then takes its start value and moves to its end over its duration,
    /// loop after loop, calling OnUpdate at each step and OnComplete at the end. A tween whose
    /// target object has been destroyed is killed silently; an exception thrown by a callback is
    /// logged with Debug.LogError and the tween carries on (DOTween's safe mode).
    /// </summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Linear;
        internal bool isRelative;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        private bool _started;
        private bool _killed;
        private bool _completed;
        private float _delayElapsed;
        private float _elapsed;
        private int _loopIndex;

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
        }

        /// <summary>False once the tween has been killed or has completed.</summary>
        internal bool IsAlive
        {
            get { return !_killed && !_completed; }
        }

        /// <summary>True while the tween runs (its delay included), false once killed or complete.</summary>
        public bool IsPlaying()
        {
            return IsAlive;
        }

        /// <summary>
        /// Stops the tween. With complete true it first jumps to its end value and calls OnComplete.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (!IsAlive)
                return;
            if (complete && !TargetDestroyed())
            {
                if (!_started && !TryStartup())
                    return;
                int lastLoop = loops > 0 ? loops - 1 : _loopIndex;
                if (!ApplyAt(lastLoop, 1f))
                    return;
                _completed = true;
                StepCompleted();
                Fire(onComplete, "OnComplete");
                return;
            }
            _killed = true;
        }

        /// <summary>Takes the start value (called once, when the delay is over).</summary>
        protected abstract void Startup();

        /// <summary>Sets the target to its value at position t (0..1) of the given loop.</summary>
        protected abstract void Apply(int loopIndex, float t);

        /// <summary>Called at the end of every loop.</summary>
        protected virtual void StepCompleted() { }

        private bool TargetDestroyed()
        {
            if (hasTarget && target == null)
            {
                _killed = true;
                return true;
            }
            return false;
        }

        private bool TryStartup()
        {
            _started = true;
            try
            {
                Startup();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: tween start failed and the tween was killed: " + e);
                _killed = true;
                return false;
            }
        }

        private bool ApplyAt(int loopIndex, float t)
        {
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1)
                t = 1f - t;
            try
            {
                Apply(loopIndex, t);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: setting the target failed and the tween was killed: " + e);
                _killed = true;
                return false;
            }
        }

        internal void Fire(TweenCallback callback, string what)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: an error inside a tween callback (" + what + ") was caught: " + e);
            }
        }

        /// <summary>Advances the tween by dt seconds.</summary>
        internal void Step(float dt)
        {
            if (!IsAlive || TargetDestroyed())
                return;

            if (!_started)
            {
                _delayElapsed += dt;
                if (_delayElapsed < delay)
                    return;
                dt = _delayElapsed - delay;
                if (!TryStartup())
                    return;
            }

            _elapsed += dt;
            while (true)
            {
                if (duration > 0f && _elapsed < duration)
                {
                    if (ApplyAt(_loopIndex, _elapsed / duration))
                        Fire(onUpdate, "OnUpdate");
                    return;
                }

                // This loop is over.
                if (!ApplyAt(_loopIndex, 1f))
                    return;
                StepCompleted();
                if (loops >= 0 && _loopIndex + 1 >= loops)
                {
                    if (!IsAlive)
                        return;
                    _completed = true;
                    Fire(onUpdate, "OnUpdate");
                    Fire(onComplete, "OnComplete");
                    return;
                }
                _loopIndex++;
                if (!IsAlive)
                    return;
                if (duration <= 0f)
                {
                    // A zero-length loop: one loop a step.
                    _elapsed = 0f;
                    Fire(onUpdate, "OnUpdate");
                    return;
                }
                _elapsed -= duration;
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
                return 0f;
            if (t >= 1f)
                return 1f;
            switch (ease)
            {
                case Ease.OutCirc:
                {
                    float u = t - 1f;
                    return (float)Math.Sqrt(1f - u * u);
                }
                case Ease.OutBack:
                {
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                }
                case Ease.InOutBack:
                {
                    const float s = 1.70158f * 1.525f;
                    float u = t * 2f;
                    if (u < 1f)
                        return 0.5f * (u * u * ((s + 1f) * u - s));
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                }
                case Ease.OutBounce:
                {
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1f / d)
                        return n * t * t;
                    if (t < 2f / d)
                    {
                        t -= 1.5f / d;
                        return n * t * t + 0.75f;
                    }
                    if (t < 2.5f / d)
                    {
                        t -= 2.25f / d;
                        return n * t * t + 0.9375f;
                    }
                    t -= 2.625f / d;
                    return n * t * t + 0.984375f;
                }
                default:
                    return t;
            }
        }
    }

    /// <summary>A tween that changes a value of its target.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration) : base(target, duration) { }
    }
}
