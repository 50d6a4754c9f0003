// Stand-in for DOTween's DG.Tweening enums Ease, LoopType and RotateMode (DOTween not available here).
namespace DG.Tweening
{
    /// <summary>Easing curves the game asks for; a tween without SetEase runs linearly.</summary>
    public enum Ease
    {
        Linear,
        OutCirc,
        OutBounce,
        OutBack,
        InOutBack,
    }

    /// <summary>How a looping tween restarts: from the start, back and forth, or adding on.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental,
    }

    /// <summary>
    /// Fast turns each axis the shortest way to the end angle; FastBeyond360 turns by the full
    /// difference.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
    }
}
