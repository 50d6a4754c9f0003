/// <summary>
/// Base for managers tied to one scene: it keeps the scene passed at construction for the DoUpdate
/// and DoClean implementations.
/// </summary>
public abstract class ManagerBase
{
    protected WScene _curScene;

    public abstract void DoUpdate();

    public abstract void DoClean();
    public ManagerBase(WScene scene)
    {
        _curScene = scene;
    }
}
