using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public enum UIAssetType
{
    Panel,
    Component,
    Atlas,
}

public static class ClientConfig
{
    public static SystemLanguage LANGUAGE = SystemLanguage.English;
}

/// <summary>
/// The panels are its logics. A panel's instance is made under the "Canvas" root the first time
/// it is opened or fetched, and destroyed when the scene changes.
/// </summary>
public class WUIManager : WManager
{
    private Transform _canvas;
    private Camera _camera;

    /// <summary>
    /// The UI camera: it sees the canvas, where a unit is a screen pixel from the screen's centre.
    /// </summary>
    public Camera camera
    {
        get
        {
            if (_camera == null)
            {
                GameObject go = new GameObject("UICamera");
                go.transform.SetParent(canvas);
                go.transform.localPosition = new Vector3(0, 0, -100);
                _camera = go.AddComponent<Camera>();
                _camera.orthographic = true;
                _camera.orthographicSize = Screen.height / 2f;
            }
            return _camera;
        }
    }

    public Transform canvas
    {
        get
        {
            if (_canvas == null)
            {
                GameObject go = GameObject.Find("Canvas");
                if (go == null)
                {
                    go = new GameObject("Canvas");
                    go.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
                }
                _canvas = go.transform;
                // The canvas is seen by its UI camera from the start, as a camera-space canvas
                // is: the event system passes it to the raycast tests of the canvas's images.
                _ = camera;
            }
            return _canvas;
        }
    }

    public IEnumerable<WPanel> panels
    {
        get
        {
            foreach (object logic in logics)
            {
                yield return (WPanel)logic;
            }
        }
    }

    public string GetUIAssetShortPath(string name, UIAssetType type)
    {
        return "assets/wui/" + type.ToString().ToLower() + "/" + name + ".prefab";
    }

    public T GetPanel<T>() where T : WPanel
    {
        T panel = GetLogic<T>();
        if (panel != null)
        {
            panel.CreateInstance(canvas);
        }
        return panel;
    }

    WPanel GetPanel(Type panelType)
    {
        foreach (object logic in logics)
        {
            if (logic.GetType() == panelType)
            {
                WPanel panel = (WPanel)logic;
                panel.CreateInstance(canvas);
                return panel;
            }
        }
        return null;
    }

    public void OpenPanel<T>(bool direct = false, Action<WPanel> callback = null, params object[] args) where T : WPanel
    {
        OpenPanel(GetPanel<T>(), direct, callback, args);
    }

    public void OpenPanel(Type panelType, bool direct = false)
    {
        OpenPanel(GetPanel(panelType), direct, null, new object[0]);
    }

    void OpenPanel(WPanel panel, bool direct, Action<WPanel> callback, object[] args)
    {
        if (panel == null || panel.gameobject == null)
        {
            return;
        }
        panel.Open(direct, args ?? new object[0]);
        if (callback != null)
        {
            callback(panel);
        }
    }

    public void ClosePanel<T>() where T : WPanel
    {
        ClosePanel(typeof(T), false);
    }

    public void ClosePanel(Type panelType, bool direct = false)
    {
        ClosePanel(new Type[] { panelType }, direct);
    }

    /// <summary>
    /// Closes the open panels of the given types, or every open panel when none are given.
    /// </summary>
    public void ClosePanel(Type[] panelTypes, bool direct)
    {
        foreach (object logic in new List<object>(logics))
        {
            WPanel panel = (WPanel)logic;
            if (panel.isOpened && (panelTypes == null || Array.IndexOf(panelTypes, panel.GetType()) >= 0))
            {
                panel.Close(direct);
            }
        }
    }

    public bool IsPanelWillOpened<T>() where T : WPanel
    {
        T panel = GetLogic<T>();
        return panel != null && (panel.isOpened || panel.isOpening);
    }

    /// <summary>
    /// Loads every panel's view and the components it names.
    /// </summary>
    public void PreLoadAllPanel()
    {
        foreach (object logic in logics)
        {
            ((WPanel)logic).PreLoad();
        }
    }

    /// <summary>
    /// Run when the scene changes: every panel with an instance is cleaned, its instance destroyed,
    /// and the panel made anew, so its next use starts afresh.
    /// </summary>
    public void CleanAllPanels()
    {
        for (int i = 0; i < logics.Count; i++)
        {
            WPanel panel = (WPanel)logics[i];
            if (panel.gameobject != null)
            {
                panel.DoClean();
                panel.DoDestroy();
                logics[i] = Activator.CreateInstance(panel.GetType());
            }
        }
    }

    public override void DoUpdate()
    {
        foreach (object logic in new List<object>(logics))
        {
            WPanel panel = (WPanel)logic;
            if (panel.isOpened)
            {
                panel.DoUpdate();
            }
        }
    }
}

/// <summary>
/// A panel: a logic of the UI manager, shown from its view (prefab) under the canvas.
/// </summary>
public abstract class WPanel
{
    private string _prefabName;
    private int _depth;

    private GameObject _gameobject;
    public GameObject gameobject { get { return _gameobject; } }

    private bool _isOpened;
    public bool isOpened { get { return _isOpened; } }

    private bool _isOpening;
    public bool isOpening { get { return _isOpening; } }

    public WPanel(string prefabName, int depth = 0)
    {
        _prefabName = prefabName;
        _depth = depth;
    }

    string prefabPath
    {
        get { return WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(_prefabName, UIAssetType.Panel); }
    }

    /// <summary>
    /// Loads the panel's view and the components it names into their pools.
    /// </summary>
    public void PreLoad(params object[] args)
    {
        WEntry.instance.GetLogic<WPanelPool>().Preload(prefabPath);
        foreach (string path in ParsePreLoadComponents(args))
        {
            WEntry.instance.GetLogic<WComponentPool>().Preload(path);
        }
    }

    public virtual List<string> ParsePreLoadComponents(params object[] args)
    {
        return new List<string>();
    }

    /// <summary>
    /// Makes the instance, hidden, among the canvas's panels by depth; DoStart then runs once.
    /// </summary>
    public void CreateInstance(Transform canvas)
    {
        if (_gameobject != null)
        {
            return;
        }
        GameObject prefab = WEntry.instance.GetLogic<WPanelPool>().GetObjectNoSync(prefabPath) as GameObject;
        if (prefab == null)
        {
            return;
        }
        _gameobject = UnityEngine.Object.Instantiate(prefab, canvas, false);
        _gameobject.name = _prefabName;
        _gameobject.SetActive(false);
        int index = 0;
        foreach (WPanel other in WEntry.instance.GetManager<WUIManager>().panels)
        {
            if (other != this && other._gameobject != null && other._depth <= _depth)
            {
                index = Math.Max(index, other._gameobject.transform.GetSiblingIndex() + 1);
            }
        }
        _gameobject.transform.SetSiblingIndex(Math.Min(index, canvas.childCount - 1));
        DoStart();
        UpdateLanguage(ClientConfig.LANGUAGE);
    }

    public T GetComponentInNode<T>(string path) where T : class
    {
        return WTools.GetComponentInNode<T>(_gameobject.transform, path);
    }

    public virtual void DoStart()
    {
    }

    public virtual void Open(bool direct = false, params object[] args)
    {
        CreateInstance(WEntry.instance.GetManager<WUIManager>().canvas);
        if (_gameobject == null)
        {
            return;
        }
        _isOpening = true;
        _gameobject.SetActive(true);
        _isOpened = true;
        _isOpening = false;
    }

    public virtual void Close(bool direct = false)
    {
        if (_gameobject != null)
        {
            _gameobject.SetActive(false);
        }
        _isOpened = false;
        _isOpening = false;
    }

    public virtual void DoUpdate()
    {
    }

    public virtual void DoClean()
    {
    }

    public virtual void DoDestroy()
    {
        if (_gameobject != null)
        {
            UnityEngine.Object.Destroy(_gameobject);
        }
        _gameobject = null;
        _isOpened = false;
        _isOpening = false;
    }

    public virtual void UpdateLanguage(SystemLanguage currentLanguage)
    {
    }
}

/// <summary>
/// A part of a view, bound to an existing node and put under the given parent.
/// </summary>
public class WUIComponent
{
    private GameObject _gameObject;
    public GameObject gameObject { get { return _gameObject; } }

    private RectTransform _rectTf;
    public RectTransform rectTf { get { return _rectTf; } }

    private bool _isDestroyed;
    public bool isDestroyed { get { return _isDestroyed; } }

    public WUIComponent(GameObject gb, Transform parent)
    {
        _gameObject = gb;
        if (gb != null)
        {
            if (parent != null && gb.transform.parent != parent)
            {
                gb.transform.SetParent(parent, false);
            }
            _rectTf = gb.GetComponent<RectTransform>();
        }
    }

    public T GetComponentInNode<T>(string path) where T : class
    {
        return WTools.GetComponentInNode<T>(_gameObject.transform, path);
    }

    public virtual void UpdateLanguage(SystemLanguage currentLanguage)
    {
    }

    public virtual void DoUpdate()
    {
    }

    public virtual void DoClean()
    {
    }

    public virtual void DoDestroy()
    {
        _isDestroyed = true;
    }
}

/// <summary>
/// A part made from a component view of the component pool; destroying it destroys its object.
/// </summary>
public class WPoolUIComponent : WUIComponent
{
    public WPoolUIComponent(string componentName, Transform parent) : base(Spawn(componentName, parent), parent)
    {
    }

    static GameObject Spawn(string componentName, Transform parent)
    {
        string path = WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(componentName, UIAssetType.Component);
        GameObject prefab = WEntry.instance.GetLogic<WComponentPool>().GetObjectNoSync(path) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, parent, false);
        go.name = componentName;
        return go;
    }

    public override void DoDestroy()
    {
        if (gameObject != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        base.DoDestroy();
    }
}

/// <summary>
/// Raises onClick with its object when the object is clicked.
/// </summary>
public class WEventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public Action<GameObject> onClick;

    public static WEventTriggerListener Get(GameObject go)
    {
        WEventTriggerListener listener = go.GetComponent<WEventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<WEventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}

/// <summary>
/// Passes Unity's mouse messages on as events with the object's transform.
/// </summary>
public class WMouseDivertor : MonoBehaviour
{
    public event Action<Transform> onMouseEnter;
    public event Action<Transform> onMouseOver;
    public event Action<Transform> onMouseExit;

    void OnMouseEnter()
    {
        if (onMouseEnter != null)
        {
            onMouseEnter(transform);
        }
    }

    void OnMouseOver()
    {
        if (onMouseOver != null)
        {
            onMouseOver(transform);
        }
    }

    void OnMouseExit()
    {
        if (onMouseExit != null)
        {
            onMouseExit(transform);
        }
    }
}
