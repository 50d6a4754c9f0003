/*
 * Main-scene loader that also preloads the widgets UI atlas after the base loader's extra assets.
 */
using UnityEngine;

namespace FenvaNix
{
    public class MainSceneLoader : WSceneLoader
    {
		protected override void LoadOtherAssets ()
		{
            base.LoadOtherAssets();
            WEntry.instance.GetLogic<GameAtlasPool>().PreloadUGUIAtlas(EAtlasType.widgets);
        }
	}
}
