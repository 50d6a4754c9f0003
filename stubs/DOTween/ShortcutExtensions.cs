// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (DOTween not available here).
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>Tweens on Transform and Camera values; each starts at once.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTweenComponent.Play(new ValueTweener(target,
                () => target.localEulerAngles,
                v => target.localEulerAngles = v,
                endValue, duration, mode == RotateMode.Fast));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTweenComponent.Play(new ValueTweener(target,
                () => new Vector3(target.localPosition.x, 0f, 0f),
                v => { Vector3 p = target.localPosition; p.x = v.x; target.localPosition = p; },
                new Vector3(endValue, 0f, 0f), duration));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTweenComponent.Play(new ValueTweener(target,
                () => new Vector3(target.localPosition.y, 0f, 0f),
                v => { Vector3 p = target.localPosition; p.y = v.x; target.localPosition = p; },
                new Vector3(endValue, 0f, 0f), duration));
        }

        /// <summary>Scales all three axes to endValue.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTweenComponent.Play(new ValueTweener(target,
                () => target.localScale,
                v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration));
        }

        /// <summary>Moves the world position through the waypoints in straight lines.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            return DOTweenComponent.Play(new PathTweener(target, path, duration));
        }

        /// <summary>Kills the running tweens of this target, each first completed when complete is
        /// true (see Tween.Kill); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTweenComponent.Kill(target, complete);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTweenComponent.Play(new ValueTweener(target,
                () => new Vector3(target.orthographicSize, 0f, 0f),
                v => target.orthographicSize = v.x,
                new Vector3(endValue, 0f, 0f), duration));
        }
    }
}
