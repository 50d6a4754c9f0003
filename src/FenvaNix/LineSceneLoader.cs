/*
 * Line-game scene loader that adds no behaviour to WSceneLoader.
 */
using UnityEngine;

namespace FenvaNix
{
	/// <summary>
	/// 连线游戏系统场景加载器，它本身继承于<seealso cref="WSceneLoader"/>
	/// </summary>
	public class LineSceneLoader : WSceneLoader
	{
		public LineSceneLoader()
		{
            
		}
	}
}
