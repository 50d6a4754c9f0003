using UnityEngine;

namespace FenvaNix
{
    /// <summary>
    /// The start: the one behaviour of the launch scene. It makes the framework's entry with the
    /// game's managers, loads the launch data into the main scene, and runs the entry every frame.
    /// </summary>
    public class Launcher : MonoBehaviour
    {
        void Start()
        {
            new WEntry(new SceneLoaderManager(), new SceneManager(), new GamePoolManager(), new UIManager(), new WAudioManager());
            WEntry.instance.gameMachine.Enter<WLoadingState>(new LoadingStateArgs(
                WEntry.instance.GetLogic<LaunchLoader>(), new object[] { WEntry.instance.GetLogic<MainScene>(), 10001 },
                typeof(GamingState), null, null));
        }

        void Update()
        {
            WEntry.instance.Update();
        }
    }
}
