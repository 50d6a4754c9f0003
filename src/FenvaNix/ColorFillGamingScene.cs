/*
 * Color-fill gameplay scene that opens ColorFillMainPanel once the base scene entry succeeds; a
 * failed base entry opens nothing.
 */
namespace FenvaNix
{
	public class ColorFillGamingScene : ColorFillScene
    {
		public override bool Enter (WSceneLoader loader)
		{
			if(base.Enter (loader))
			{
				WEntry.instance.GetManager<WUIManager> ().OpenPanel<ColorFillMainPanel> ();
				return true;
			}

			return false;
		}
    }
}
