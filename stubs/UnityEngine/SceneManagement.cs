// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene) (engine not available here): one scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; private set; }

        /// The scene's root objects, inactive ones included, in hierarchy order.
        public GameObject[] GetRootGameObjects()
        {
            return Engine.Roots();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene("Main"); }
    }
}
