/*
 * Color-fill scene loader that adds no behaviour to WSceneLoader; ColorFillGamingSceneLoader
 * builds on it.
 */
using UnityEngine.SceneManagement;

namespace FenvaNix
{
    /// <summary>
    /// 色彩填充游戏系统场景加载器，它本身继承于<seealso cref="WSceneLoader"/>
    /// </summary>
    public class ColorFillSceneLoader : WSceneLoader
    {
        public ColorFillSceneLoader()
        {

        }
    }
}
