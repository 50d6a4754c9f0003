/*
 * Pool manager that, after base initialization, registers twelve pools, including the manifest,
 * shader, sheet-data, component, game-object and GameAtlasPool types that the loaders here
 * request.
 */
namespace FenvaNix
{
	public class GamePoolManager : WPoolManager
	{
		public override void Initialize ()
		{
            base.Initialize();
			AddLogic<WAudioPool>();
			AddLogic<WComponentPool>();
            AddLogic<GameAtlasPool>();
            AddLogic<WPanelPool>();
			AddLogic<WEntityPool>();
			AddLogic<WEffectPool>();
			AddLogic<WUIEffectPool>();
			AddLogic<WMainfestPool>();
			AddLogic<WTexturePool>();
			AddLogic<WSheetDataPool> ();
			AddLogic<WShaderPool> ();
			AddLogic<WGameObjectPool>();
		}
	}
}
