using System.Collections.Generic;

/// <summary>
/// The framework's entry: holds the managers and the game machine. GetLogic finds a logic in any
/// manager. Update runs the game machine, then every manager.
/// </summary>
public class WEntry
{
    public static WEntry instance;

    private List<WManager> _managers = new List<WManager>();

    private WGameMachine _gameMachine = new WGameMachine();
    public WGameMachine gameMachine { get { return _gameMachine; } }

    /// <summary>
    /// Managers are created and initialized in the given order, so a manager's logics may look up
    /// the managers made before it.
    /// </summary>
    public WEntry(params WManager[] managers)
    {
        instance = this;
        foreach (WManager manager in managers)
        {
            _managers.Add(manager);
            manager.Initialize();
        }
    }

    public T GetManager<T>() where T : WManager
    {
        foreach (WManager manager in _managers)
        {
            if (manager is T)
            {
                return (T)manager;
            }
        }
        return null;
    }

    public T GetLogic<T>() where T : class
    {
        foreach (WManager manager in _managers)
        {
            T logic = manager.GetLogic<T>();
            if (logic != null)
            {
                return logic;
            }
        }
        return null;
    }

    public void Update()
    {
        _gameMachine.DoUpdate();
        foreach (WManager manager in _managers)
        {
            manager.DoUpdate();
        }
    }
}

/// <summary>
/// A manager holds logics of its own kind (scenes, loaders, pools, panels).
/// </summary>
public abstract class WManager
{
    private List<object> _logics = new List<object>();

    protected List<object> logics { get { return _logics; } }

    public virtual void Initialize()
    {
    }

    public T AddLogic<T>() where T : new()
    {
        T logic = new T();
        _logics.Add(logic);
        return logic;
    }

    public T GetLogic<T>() where T : class
    {
        foreach (object logic in _logics)
        {
            if (logic is T)
            {
                return (T)logic;
            }
        }
        return null;
    }

    public virtual void DoUpdate()
    {
    }
}

public class WSceneManager : WManager
{
    public WScene currentScene;

    /// <summary>
    /// The active Unity scene, for code inside namespaces that hold a class named SceneManager.
    /// </summary>
    public static UnityEngine.SceneManagement.Scene GetActiveScene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    }
}

public class WSceneLoaderManager : WManager
{
}

public class WPoolManager : WManager
{
}

/// <summary>
/// Plays sounds by id. Nothing is heard here: each play is logged with the volume it would have.
/// </summary>
public class WAudioManager : WManager
{
    public float music_volume = 1f;
    public float effect_volume = 1f;

    public void Play(int id)
    {
        UnityEngine.Debug.Log("audio " + id + " volume " + effect_volume);
    }
}
