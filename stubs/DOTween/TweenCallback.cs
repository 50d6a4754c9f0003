// Stand-in for DOTween's DG.Tweening.TweenCallback delegate (DOTween not available here).
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
