using System;
using System.Collections.Generic;

/// <summary>
/// The game machine: one state at a time. Entering a state exits the current one.
/// </summary>
public class WGameMachine
{
    private Dictionary<Type, WState> _states = new Dictionary<Type, WState>();

    private WState _currentState;
    public WState currentState { get { return _currentState; } }

    public void Enter<T>(object args = null) where T : WState
    {
        Enter(typeof(T), args);
    }

    public void Enter(Type stateType, object args = null)
    {
        WState state;
        if (!_states.TryGetValue(stateType, out state))
        {
            state = (WState)Activator.CreateInstance(stateType);
            _states.Add(stateType, state);
        }
        if (_currentState != null)
        {
            _currentState.Exit();
        }
        _currentState = state;
        state.Enter(args);
    }

    public void DoUpdate()
    {
        if (_currentState != null)
        {
            _currentState.DoUpdate();
        }
    }
}

public abstract class WState
{
    public virtual void Enter(object args)
    {
    }

    public virtual void DoUpdate()
    {
    }

    public virtual void Exit()
    {
    }
}

/// <summary>
/// Arguments of the loading state: the loader and its arguments (args[0] the scene to enter), the
/// state to enter once loaded with its arguments, and a callback told whether loading succeeded.
/// </summary>
public class LoadingStateArgs
{
    public WSceneLoader loader;
    public object[] loaderArgs;
    public Type nextState;
    public object nextStateArgs;
    public Action<bool> onDone;

    public LoadingStateArgs(WSceneLoader loader, object[] loaderArgs, Type nextState, object nextStateArgs, Action<bool> onDone)
    {
        this.loader = loader;
        this.loaderArgs = loaderArgs;
        this.nextState = nextState;
        this.nextStateArgs = nextStateArgs;
        this.onDone = onDone;
    }
}

/// <summary>
/// Loads on the frame after it is entered, as a scene load would: the current scene and every
/// panel are cleaned, the loader loads and enters its scene, then the next state is entered and
/// the callback runs.
/// </summary>
public class WLoadingState : WState
{
    private LoadingStateArgs _args;

    public override void Enter(object args)
    {
        _args = (LoadingStateArgs)args;
    }

    public override void DoUpdate()
    {
        if (_args == null)
        {
            return;
        }
        LoadingStateArgs args = _args;
        _args = null;

        WSceneManager sceneManager = WEntry.instance.GetManager<WSceneManager>();
        if (sceneManager.currentScene != null)
        {
            sceneManager.currentScene.DoClean();
            sceneManager.currentScene = null;
        }
        WEntry.instance.GetManager<WUIManager>().CleanAllPanels();

        bool done = args.loader.Enter(args.loaderArgs) && args.loader.DoLoad();
        if (args.nextState != null)
        {
            WEntry.instance.gameMachine.Enter(args.nextState, args.nextStateArgs);
        }
        if (args.onDone != null)
        {
            args.onDone(done);
        }
    }
}

/// <summary>
/// Updates the current scene every frame.
/// </summary>
public class GamingState : WState
{
    public override void DoUpdate()
    {
        WScene scene = WEntry.instance.GetManager<WSceneManager>().currentScene;
        if (scene != null)
        {
            scene.DoUpdate();
        }
    }
}
