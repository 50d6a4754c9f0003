// Stand-in for DOTween's UI shortcuts DG.Tweening.DOTweenModuleUI (DOTween not available here).
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>Tweens on RectTransform and CanvasGroup values; each starts at once.</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTweenComponent.Play(new ValueTweener(target,
                () => { Vector2 s = target.sizeDelta; return new Vector3(s.x, s.y, 0f); },
                v => target.sizeDelta = new Vector2(v.x, v.y),
                new Vector3(endValue.x, endValue.y, 0f), duration));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTweenComponent.Play(new ValueTweener(target,
                () => new Vector3(target.alpha, 0f, 0f),
                v => target.alpha = v.x,
                new Vector3(endValue, 0f, 0f), duration));
        }
    }
}
