// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions (DOTween not available here).
namespace DG.Tweening
{
    /// <summary>Settings chained onto a tween; each returns the same tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
                t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
                t.onUpdate = action;
            return t;
        }

        /// <summary>Waits this many seconds before the tween takes its start value and moves.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
                t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
                t.ease = ease;
            return t;
        }

        /// <summary>Number of times to play; -1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null)
                t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                SetLoops(t, loops);
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>The end value is added to the start value (set before the tween starts).</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null)
                t.isRelative = isRelative;
            return t;
        }
    }
}
