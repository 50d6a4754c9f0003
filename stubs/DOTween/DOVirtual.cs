// Stand-in for DOTween's DG.Tweening.DOVirtual (DOTween not available here).
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        /// <summary>
        /// Calls callback once delay seconds have passed. The player has no time scale, so
        /// ignoreTimeScale changes nothing.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTweenComponent.Play(new CallbackTween(delay, callback));
        }
    }
}
