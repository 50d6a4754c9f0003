/*
 * Pipe-game scene loader that adds no behaviour to WSceneLoader; PipeGamingSceneLoader extends it.
 */
using UnityEngine;

namespace FenvaNix
{
    /// <summary>
    /// 管道游戏系统场景加载器，它本身继承于<seealso cref="WSceneLoader"/>
    /// </summary>
    public class PipeSceneLoader : WSceneLoader
    {
        public PipeSceneLoader()
        {

        }
    }
}
