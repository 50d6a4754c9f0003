/*
 * Abstract base for color-fill scenes that adds no members to WScene.
 */
namespace FenvaNix
{
    /// <summary>
    /// 色彩填充游戏场景，所有色彩填充游戏场景继承于此
    /// </summary>
    public abstract class ColorFillScene : WScene
    {
        protected ColorFillScene()
        {
        }
    }

}
