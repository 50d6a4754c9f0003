// Part of the DOTween replacement (DOTween not available here): the tweens behind the shortcuts.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens a value of up to three floats (a float uses x, a Vector2 x and y) through a getter
    /// and a setter. With shortestAngles each axis turns the shortest way (RotateMode.Fast).
    /// </summary>
    internal sealed class ValueTweener : Tweener
    {
        private readonly Func<Vector3> _getter;
        private readonly Action<Vector3> _setter;
        private readonly Vector3 _endValue;
        private readonly bool _shortestAngles;
        private Vector3 _start;
        private Vector3 _end;
        private Vector3 _change;

        internal ValueTweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool shortestAngles = false)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _shortestAngles = shortestAngles;
        }

        protected override void Startup()
        {
            _start = _getter();
            _end = isRelative
                ? new Vector3(_start.x + _endValue.x, _start.y + _endValue.y, _start.z + _endValue.z)
                : _endValue;
            _change = new Vector3(_end.x - _start.x, _end.y - _start.y, _end.z - _start.z);
            if (_shortestAngles && !isRelative)
                _change = new Vector3(DeltaAngle(_change.x), DeltaAngle(_change.y), DeltaAngle(_change.z));
        }

        private static float DeltaAngle(float d)
        {
            d %= 360f;
            if (d > 180f)
                d -= 360f;
            else if (d <= -180f)
                d += 360f;
            return d;
        }

        protected override void Apply(int loopIndex, float t)
        {
            float offset = loopType == LoopType.Incremental ? loopIndex : 0f;
            if (offset == 0f && t >= 1f)
            {
                _setter(_end);
                return;
            }
            if (offset == 0f && t <= 0f)
            {
                _setter(_start);
                return;
            }
            float k = Evaluate(ease, t) + offset;
            _setter(new Vector3(_start.x + _change.x * k, _start.y + _change.y * k, _start.z + _change.z * k));
        }
    }

    /// <summary>
    /// Moves a transform's world position from where it is when the tween starts through the
    /// waypoints in straight lines, at a constant speed over the duration.
    /// </summary>
    internal sealed class PathTweener : Tweener
    {
        private readonly Transform _transform;
        private readonly Vector3[] _waypoints;
        private Vector3[] _points;
        private float[] _lengths;
        private float _total;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration) : base(transform, duration)
        {
            _transform = transform;
            _waypoints = waypoints == null ? new Vector3[0] : (Vector3[])waypoints.Clone();
        }

        protected override void Startup()
        {
            Vector3 start = _transform.position;
            _points = new Vector3[_waypoints.Length + 1];
            _points[0] = start;
            for (int i = 0; i < _waypoints.Length; i++)
            {
                Vector3 w = _waypoints[i];
                _points[i + 1] = isRelative ? new Vector3(start.x + w.x, start.y + w.y, start.z + w.z) : w;
            }
            _lengths = new float[_points.Length];
            _total = 0f;
            for (int i = 1; i < _points.Length; i++)
            {
                Vector3 a = _points[i - 1], b = _points[i];
                float dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
                _lengths[i] = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                _total += _lengths[i];
            }
        }

        protected override void Apply(int loopIndex, float t)
        {
            Vector3 p = PointAt(Evaluate(ease, t));
            if (loopType == LoopType.Incremental && loopIndex > 0)
            {
                Vector3 first = _points[0], last = _points[_points.Length - 1];
                p = new Vector3(p.x + (last.x - first.x) * loopIndex, p.y + (last.y - first.y) * loopIndex, p.z + (last.z - first.z) * loopIndex);
            }
            _transform.position = p;
        }

        private Vector3 PointAt(float k)
        {
            if (k >= 1f)
                return _points[_points.Length - 1];
            if (k <= 0f || _total <= 0f)
                return _points[0];
            float distance = k * _total;
            for (int i = 1; i < _points.Length; i++)
            {
                if (distance <= _lengths[i] && _lengths[i] > 0f)
                {
                    float f = distance / _lengths[i];
                    Vector3 a = _points[i - 1], b = _points[i];
                    return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
                }
                distance -= _lengths[i];
            }
            return _points[_points.Length - 1];
        }
    }

    /// <summary>Waits its duration, then calls its callback (at the end of every loop).</summary>
    internal sealed class CallbackTween : Tween
    {
        private readonly TweenCallback _callback;

        internal CallbackTween(float duration, TweenCallback callback) : base(null, duration)
        {
            _callback = callback;
        }

        protected override void Startup() { }

        protected override void Apply(int loopIndex, float t) { }

        protected override void StepCompleted()
        {
            Fire(_callback, "DelayedCall");
        }
    }
}
