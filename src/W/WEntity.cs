using UnityEngine;

/// <summary>
/// A thing in a scene: its own transform, the model loaded under it from the entity pool, and
/// its machine.
/// </summary>
public abstract class WEntity
{
    private WEntityPool _pool;
    private string _name;

    private Transform _transform;
    public Transform transform { get { return _transform; } }

    private GameObject _loadGameobject;
    public GameObject loadGameobject { get { return _loadGameobject; } }

    private WEntityMachine _machine;
    public WEntityMachine machine { get { return _machine; } }

    private bool _isDestroyed;
    public bool isDestroyed { get { return _isDestroyed; } }

    public WEntity(WEntityPool pool, bool async, object userData)
    {
        _pool = pool;
        _name = GetType().Name;
        _transform = WEntry.instance.GetLogic<WGameObjectPool>().GetGameObject(_name).transform;
        _machine = CreateMachine();
    }

    public virtual string name
    {
        get { return _name; }
        set { _name = value; }
    }

    /// <summary>
    /// Puts a copy of the model at path under the entity's transform, then InitGameObject runs.
    /// </summary>
    public void LoadGameObject(string path, bool async)
    {
        CleanGameObject();
        GameObject prefab = _pool.GetObjectNoSync(path) as GameObject;
        if (prefab == null)
        {
            return;
        }
        _loadGameobject = Object.Instantiate(prefab, _transform, false);
        _loadGameobject.name = prefab.name;
        InitGameObject();
    }

    protected virtual WEntityMachine CreateMachine()
    {
        return null;
    }

    protected virtual void InitGameObject()
    {
    }

    protected virtual void CleanGameObject()
    {
        if (_loadGameobject != null)
        {
            Object.Destroy(_loadGameobject);
        }
        _loadGameobject = null;
    }

    public virtual void DoUpdate()
    {
        if (_machine != null)
        {
            _machine.DoUpdate();
        }
    }

    public virtual void DoOnGUI()
    {
    }

    public virtual void DoDestroy()
    {
        CleanGameObject();
        if (_transform != null)
        {
            Object.Destroy(_transform.gameObject);
        }
        _isDestroyed = true;
    }
}

/// <summary>
/// An entity's state machine, updated with its entity.
/// </summary>
public class WEntityMachine
{
    protected WEntity _entity;

    public WEntityMachine(WEntity entity)
    {
        _entity = entity;
    }

    public virtual void DoUpdate()
    {
    }
}
