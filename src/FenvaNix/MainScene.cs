/*
 * Scene that, once base Enter succeeds, hides the SDK banner, refreshes the shop ad button state
 * and opens MainPanel for the Pipe game type; DoClean closes MainPanel before base cleanup.
 */
namespace FenvaNix {

    public class MainScene :WScene
    {
        public MainScene() { }
    
        #region#### 【  Loader Funs  】 ####
        public override bool Enter(WSceneLoader loader)
        {
            if (base.Enter(loader))
            {
                MagicSingleton<MagicSdk>.Instance.HideBanner();
                MyTools.RefreshShopAdBtnState();
                WEntry.instance.GetManager<WUIManager>().OpenPanel<MainPanel>(true, null, EGameType.Pipe);
                return true;
            }
            return false;
        }

        public override void DoClean()
        {
            WEntry.instance.GetManager<WUIManager>().ClosePanel<MainPanel>();

            base.DoClean();
        }
        #endregion
    }
}
