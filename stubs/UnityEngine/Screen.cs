// Stand-in for Unity's UnityEngine.Screen (engine not available here); 720 x 1280 unless the player sets another size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;

    }
}
