/*
 * Color-fill gameplay loader that, after the base loader's extra assets, also preloads the
 * colorfill/cfpanel_item UI component into the component pool.
 */
using UnityEngine;

namespace FenvaNix
{
    public class ColorFillGamingSceneLoader : ColorFillSceneLoader
    {
        protected override void LoadOtherAssets()
        {
            base.LoadOtherAssets();
            //预加载panel
            WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<UIManager>().
                GetUIAssetShortPath("colorfill/cfpanel_item", UIAssetType.Component));
        }
    }
}
