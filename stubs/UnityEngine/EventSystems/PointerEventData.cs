// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (engine not available here).
namespace UnityEngine.EventSystems
{
    /// The pointer state passed to the handlers: screen positions in pixels.
    public class PointerEventData
    {
        /// The current pointer position.
        public Vector2 position { get; set; }

        /// The movement since the previous drag event.
        public Vector2 delta { get; set; }

        /// Where the pointer was pressed.
        public Vector2 pressPosition { get; set; }
    }
}
