using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scene: entered by its loader, updated while current, cleaned when left. The entities and
/// cameras added to it are updated with it and destroyed when it is cleaned.
/// </summary>
public abstract class WScene
{
    private List<WEntity> _entities = new List<WEntity>();
    private List<WCamera> _cameras = new List<WCamera>();

    protected WSceneLoader _loader;

    public virtual bool Enter(WSceneLoader loader)
    {
        _loader = loader;
        return true;
    }

    public void AddGameObject(WEntity entity)
    {
        _entities.Add(entity);
    }

    public void AddGameObject(WCamera camera)
    {
        _cameras.Add(camera);
    }

    public virtual void DoUpdate()
    {
        foreach (WEntity entity in _entities.ToArray())
        {
            if (!entity.isDestroyed)
            {
                entity.DoUpdate();
            }
        }
    }

    public virtual void DoClean()
    {
        foreach (WEntity entity in _entities)
        {
            if (!entity.isDestroyed)
            {
                entity.DoDestroy();
            }
        }
        _entities.Clear();
        foreach (WCamera camera in _cameras)
        {
            camera.DoDestroy();
        }
        _cameras.Clear();
        _loader = null;
    }
}

/// <summary>
/// Loads what a scene needs, then enters it. args[0] is the scene, args[1] the scene id; the
/// rest are the loader's own.
/// </summary>
public class WSceneLoader
{
    protected object[] _args;
    protected WScene _scene;

    public virtual bool Enter(params object[] args)
    {
        _args = args;
        _scene = args != null && args.Length > 0 ? args[0] as WScene : null;
        return _scene != null;
    }

    /// <summary>
    /// Run by the loading state once Enter has taken the arguments: loads, then enters the scene.
    /// True when the scene became the current one.
    /// </summary>
    public virtual bool DoLoad()
    {
        LoadOtherAssets();
        LoadComplete();
        return WEntry.instance.GetManager<WSceneManager>().currentScene == _scene;
    }

    /// <summary>
    /// Loads the assets every scene shares: the UI atlases listed in the resources manifest.
    /// </summary>
    protected virtual void LoadOtherAssets()
    {
        WMainfestPool manifestPool = WEntry.instance.GetLogic<WMainfestPool>();
        AssetBundleManifest manifest;
        string[] bundleNames;
        WAtlasPool atlasPool = WEntry.instance.GetLogic<WAtlasPool>();
        if (atlasPool == null
            || !manifestPool.project2manifest.TryGetValue(EResourcesProject.Resources, out manifest)
            || manifest == null
            || !manifestPool.manifest2allbundlenames.TryGetValue(manifest, out bundleNames))
        {
            return;
        }
        string atlasFolder = WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(string.Empty, UIAssetType.Atlas);
        atlasFolder = atlasFolder.Substring(0, atlasFolder.LastIndexOf('/') + 1);
        foreach (string bundleName in bundleNames)
        {
            if (bundleName.StartsWith(atlasFolder))
            {
                atlasPool.Preload(WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + bundleName);
            }
        }
    }

    /// <summary>
    /// Enters the scene, which becomes the current one.
    /// </summary>
    protected virtual void LoadComplete()
    {
        if (_scene != null && _scene.Enter(this))
        {
            WEntry.instance.GetManager<WSceneManager>().currentScene = _scene;
        }
    }
}

/// <summary>
/// One step of a batch loader: its share of the progress and what it loads.
/// </summary>
public class WBatchLoader
{
    public float weight;
    public Action load;
    public bool async;

    public WBatchLoader(float weight, Action load, bool async)
    {
        this.weight = weight;
        this.load = load;
        this.async = async;
    }
}

/// <summary>
/// Runs its batches in the order they were added, then loads and enters the scene.
/// </summary>
public class WMultBatchLoader : WSceneLoader
{
    private List<WBatchLoader> _loaders = new List<WBatchLoader>();

    public float progress;

    public void AddLoader(WBatchLoader loader)
    {
        _loaders.Add(loader);
    }

    public override bool DoLoad()
    {
        progress = 0;
        List<WBatchLoader> loaders = new List<WBatchLoader>(_loaders);
        _loaders.Clear();
        foreach (WBatchLoader loader in loaders)
        {
            loader.load();
            progress += loader.weight;
        }
        return base.DoLoad();
    }
}

/// <summary>
/// Wraps a Unity camera; given none it makes its own, which is destroyed with it.
/// </summary>
public class WCamera
{
    private Camera _camera;
    public Camera camera { get { return _camera; } }
    private bool _ownCamera;

    public WCamera(Camera cam)
    {
        if (cam == null)
        {
            cam = new GameObject("Camera").AddComponent<Camera>();
            _ownCamera = true;
        }
        _camera = cam;
    }

    public virtual void DoDestroy()
    {
        if (_ownCamera && _camera != null)
        {
            UnityEngine.Object.Destroy(_camera.gameObject);
        }
        _camera = null;
    }
}
