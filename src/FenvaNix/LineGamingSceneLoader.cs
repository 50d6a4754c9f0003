/*
 * Line-game loader that, after the base extra assets, preloads the line_entity UI atlas through
 * GameAtlasPool and calls PreLoad on the LineGamingPanel logic with a null argument.
 */
using UnityEngine;

namespace FenvaNix
{
	/// <summary>
	/// 连线游戏系统场景加载器，它本身继承于<seealso cref="WSceneLoader"/>,主要作用与加载公共图集，和公共音效
	/// </summary>
	public class LineGamingSceneLoader : LineSceneLoader
	{
		protected override void LoadOtherAssets ()
		{
            base.LoadOtherAssets();
            WEntry.instance.GetLogic<GameAtlasPool>().PreloadUGUIAtlas(EAtlasType.line_entity);
            WEntry.instance.GetLogic<LineGamingPanel>().PreLoad(null);
        }
	}
}
