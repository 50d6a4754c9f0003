using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum EResourcesProject
{
    Resources,
}

public static class WTools
{
    public const string BundleExtension = ".bundle";

    /// <summary>
    /// The folder under the streaming assets that holds a project's bundles: "bundle_resources".
    /// </summary>
    public static string GetAssetPathPrefix(EResourcesProject project)
    {
        return "bundle_" + project.ToString().ToLower();
    }

    public static List<T> ToDynList<T>(IEnumerable<T> items)
    {
        return new List<T>(items);
    }

    /// <summary>
    /// The component T on the node at the path below root, or on the first node of that name in
    /// the tree (root included).
    /// </summary>
    public static T GetComponentInNode<T>(Transform root, string path) where T : class
    {
        Transform node = root.name == path ? root : root.Find(path);
        if (node == null)
        {
            node = FindDeep(root, path);
        }
        if (node == null)
        {
            Debug.LogError("No node " + path + " under " + root.name);
            return null;
        }
        return node.GetComponent<T>();
    }

    static Transform FindDeep(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindDeep(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}

/// <summary>
/// A pool of loaded assets, keyed by path. A path is a bundle path ("bundle_resources/....bundle")
/// or a short asset path ("assets/wui/panel/home_panel.prefab"). Each asset is loaded once, and
/// OnAssetLoadBack is told of it then.
/// </summary>
public abstract class WPool
{
    private Dictionary<string, Object> _path2asset = new Dictionary<string, Object>();

    public virtual void Preload(string path, int count = 1)
    {
        GetObjectNoSync(path);
    }

    public Object GetObjectNoSync(string path)
    {
        string bundlePath = path.EndsWith(WTools.BundleExtension) ? path
            : WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + path + WTools.BundleExtension;
        Object asset;
        if (_path2asset.TryGetValue(bundlePath, out asset))
        {
            return asset;
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundlePath));
        if (bundle == null)
        {
            return null;
        }
        Object[] assets = bundle.LoadAllAssets();
        asset = assets.Length > 0 ? assets[0] : null;
        _path2asset.Add(bundlePath, asset);
        OnAssetLoadBack(path, asset);
        return asset;
    }

    protected virtual void OnAssetLoadBack(string path, Object asset)
    {
    }
}

public class WAudioPool : WPool { }
public class WComponentPool : WPool { }
public class WAtlasPool : WPool { }
public class WPanelPool : WPool { }
public class WEntityPool : WPool { }
public class WEffectPool : WPool { }
public class WUIEffectPool : WPool { }
public class WTexturePool : WPool { }
public class WShaderPool : WPool { }

/// <summary>
/// Blank game objects made ahead of time, handed out to entities. Preload with an empty path
/// makes that many.
/// </summary>
public class WGameObjectPool : WPool
{
    private Stack<GameObject> _free = new Stack<GameObject>();

    public override void Preload(string path, int count = 1)
    {
        if (!string.IsNullOrEmpty(path))
        {
            base.Preload(path, count);
            return;
        }
        for (int i = 0; i < count; i++)
        {
            GameObject go = new GameObject("[pooled]");
            go.SetActive(false);
            _free.Push(go);
        }
    }

    public GameObject GetGameObject(string name)
    {
        GameObject go = null;
        while (_free.Count > 0 && go == null)
        {
            go = _free.Pop();
        }
        if (go == null)
        {
            return new GameObject(name);
        }
        go.name = name;
        go.SetActive(true);
        return go;
    }
}

/// <summary>
/// Each project's manifest and the bundles it lists.
/// </summary>
public class WMainfestPool : WPool
{
    public Dictionary<EResourcesProject, AssetBundleManifest> project2manifest = new Dictionary<EResourcesProject, AssetBundleManifest>();
    public Dictionary<AssetBundleManifest, string[]> manifest2allbundlenames = new Dictionary<AssetBundleManifest, string[]>();

    public void PreLoadAllManifest()
    {
        foreach (EResourcesProject project in System.Enum.GetValues(typeof(EResourcesProject)))
        {
            string prefix = WTools.GetAssetPathPrefix(project);
            AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, prefix, prefix));
            AssetBundleManifest manifest = bundle != null ? bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest") : null;
            project2manifest[project] = manifest;
            if (manifest != null)
            {
                manifest2allbundlenames[manifest] = manifest.GetAllAssetBundles();
            }
        }
    }
}

/// <summary>
/// The static data sheets, one of each type.
/// </summary>
public class WSheetDataPool : WPool
{
    private List<ScriptableObject> _sheets = new List<ScriptableObject>();

    protected override void OnAssetLoadBack(string path, Object asset)
    {
        base.OnAssetLoadBack(path, asset);
        if (asset is ScriptableObject)
        {
            _sheets.Add((ScriptableObject)asset);
            Debug.Log("sheet loaded: " + asset.GetType().Name);
        }
    }

    public T GetSheet<T>() where T : ScriptableObject
    {
        return GetSheet<T>(string.Empty);
    }

    public T GetSheet<T>(string name) where T : ScriptableObject
    {
        foreach (ScriptableObject sheet in _sheets)
        {
            if (sheet is T && (string.IsNullOrEmpty(name) || sheet.name == name))
            {
                return (T)sheet;
            }
        }
        Debug.LogError("No sheet " + typeof(T).Name + " loaded");
        return null;
    }
}

/// <summary>
/// One row of a sheet, found by its key.
/// </summary>
[System.Serializable]
public class WRowData
{
    public int key;
}

/// <summary>
/// A sheet: its rows, and the same rows by key.
/// </summary>
public class WSheetData<TRow> : ScriptableObject where TRow : WRowData
{
    public List<TRow> rows = new List<TRow>();

    private Dictionary<int, TRow> _key2RowDataDict;
    public Dictionary<int, TRow> key2RowDataDict
    {
        get
        {
            if (_key2RowDataDict == null)
            {
                _key2RowDataDict = new Dictionary<int, TRow>();
                foreach (TRow row in rows)
                {
                    _key2RowDataDict.Add(row.key, row);
                }
            }
            return _key2RowDataDict;
        }
    }

    public TRow GetRowData(int key)
    {
        TRow row;
        key2RowDataDict.TryGetValue(key, out row);
        return row;
    }
}

/// <summary>
/// The component of an atlas view: its sprites, found by name.
/// </summary>
public class WAtlas : MonoBehaviour
{
    public Sprite[] sprites = new Sprite[0];

    public Sprite GetSpriteByName(string spriteName)
    {
        foreach (Sprite sprite in sprites)
        {
            if (sprite != null && sprite.name == spriteName)
            {
                return sprite;
            }
        }
        return null;
    }
}
