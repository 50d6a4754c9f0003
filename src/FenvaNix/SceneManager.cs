/*
 * Registers the loaders and scenes the scene framework can use. SceneLoaderManager adds five
 * loaders and SceneManager adds four scenes, each after base.Initialize. LaunchLoader has no
 * matching scene in this list.
 */
namespace FenvaNix {
    public class SceneLoaderManager : WSceneLoaderManager {
        public SceneLoaderManager() {

        }

        public override void Initialize() {
            base.Initialize();

            AddLogic<LaunchLoader>();
            AddLogic<MainSceneLoader>();
            AddLogic<LineGamingSceneLoader>();
            AddLogic<PipeGamingSceneLoader>();
            AddLogic<ColorFillGamingSceneLoader>();
        }
    }
    public class SceneManager : WSceneManager {
        public SceneManager() {

        }

        public override void Initialize() {
            base.Initialize();

            AddLogic<MainScene>();
            AddLogic<LineGamingScene>();
            AddLogic<PipeGamingScene>();
            AddLogic<ColorFillGamingScene>();
        }
    }
}
