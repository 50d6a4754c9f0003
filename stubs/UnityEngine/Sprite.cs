// Stand-in for Unity's UnityEngine.Sprite (engine not available here): a named placeholder without pixels.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite() { }

        /// Engine-internal: a blank sprite with the given name.
        public static Sprite Blank(string name)
        {
            var s = new Sprite();
            s.name = name;
            return s;
        }
    }
}
