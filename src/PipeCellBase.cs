using System.Collections.Generic;
using DG.Tweening;
using FenvaNix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One pipe (the pipe_&lt;type&gt; view) standing in a PipeItem. Its type gives its openings,
/// which turn with it; the flow from a begin pipe runs on through the pipes whose openings meet.
/// </summary>
public class PipeCellBase
{
    /// <summary>
    /// The openings of each pipe type at angle 0, as directions on the screen (x right, y up).
    /// </summary>
    private static readonly Dictionary<string, Vector2[]> _type2Openings = new Dictionary<string, Vector2[]>
    {
        { "begin", new[] { Vector2.right } },
        { "end", new[] { Vector2.right } },
        { "straight", new[] { new Vector2(-1, 0), Vector2.right } },
        { "corner", new[] { Vector2.right, Vector2.up } },
        { "tee", new[] { new Vector2(-1, 0), Vector2.right, Vector2.up } },
        { "cross", new[] { new Vector2(-1, 0), Vector2.right, Vector2.up, new Vector2(0, -1) } },
    };

    private PipeItem _parentItem;
    private PipeCellMgr _pipeCellMgr;
    private WPoolUIComponent _view;
    private Image _image;
    private float _rotTip;
    private Vector2[] _openings;

    public GameObject gameObject
    {
        get { return _view.gameObject; }
    }

    private Collider2D _selfCollider2D;
    public Collider2D SelfCollider2D
    {
        get { return _selfCollider2D; }
    }

    private PipeType _curPipeType;
    public PipeType CurPipeType
    {
        get { return _curPipeType; }
    }

    private Color _configColor;
    /// <summary>
    /// The map's colour code: red (1,0,0), yellow (0,1,0), blue (0,0,1); mixes add.
    /// </summary>
    public Color ConfigColor
    {
        get { return _configColor; }
    }

    /// <summary>
    /// For a begin pipe: the colour code its flow carries now (its own, or a mix).
    /// </summary>
    public Color FlowConfigColor { get; set; }

    /// <summary>
    /// For a normal pipe: the begin pipe whose flow reached it in this refresh, or null.
    /// </summary>
    public PipeCellBase ParentInitPipe { get; set; }

    private bool _isDestroyed;
    public bool isDestroyed
    {
        get { return _isDestroyed; }
    }

    public PipeCellBase(PipeItem parentItem, float rotZ, float rotTip, Color color, string type, PipeCellMgr pipeCellMgr)
    {
        _parentItem = parentItem;
        _pipeCellMgr = pipeCellMgr;
        _rotTip = rotTip;
        _configColor = color;
        FlowConfigColor = color;

        if (!_type2Openings.TryGetValue(type, out _openings))
        {
            Debug.LogError("unknown pipe type " + type);
            _openings = new Vector2[0];
        }
        switch (type)
        {
            case "begin":
                _curPipeType = PipeType.BeginPipe;
                break;
            case "end":
                _curPipeType = PipeType.EndPipe;
                break;
            default:
                _curPipeType = PipeType.NormalPipe;
                break;
        }

        _view = new WPoolUIComponent("pipe_" + type, parentItem.RectTransform);
        _view.gameObject.name = "pipe_" + type + "_" + (int)parentItem.CurGridPos.x + "_" + (int)parentItem.CurGridPos.y;
        Transform tf = _view.gameObject.transform;
        tf.localPosition = Vector3.zero;
        tf.localEulerAngles = new Vector3(0, 0, rotZ);
        _view.rectTf.sizeDelta = parentItem.Size;

        _image = _view.gameObject.GetComponent<Image>();
        _image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.pipe, "pipe_" + type);

        // The collider covers the middle of the cell, so a point one cell away from a pipe finds
        // the pipe standing there.
        BoxCollider2D box = _view.gameObject.GetComponent<BoxCollider2D>();
        box.size = parentItem.Size * 0.5f;
        _selfCollider2D = box;

        if (_curPipeType == PipeType.NormalPipe)
        {
            ChangePipeColor(MyDefine.Color_White);
        }
        else
        {
            ChangePipeColor(TrueColor(color));
        }
    }

    static Color TrueColor(Color configColor)
    {
        return MyTools.GetTrueColorByPipeColorType(MyTools.GetPipeTypeByConfigColor(configColor));
    }

    /// <summary>
    /// The angle in whole quarter turns, 0 to 3.
    /// </summary>
    static int Quarter(float angle)
    {
        int q = Mathf.RoundToInt(angle / 90f) % 4;
        return q < 0 ? q + 4 : q;
    }

    static Vector2 Turn(Vector2 dir, int quarter)
    {
        for (int i = 0; i < quarter; i++)
        {
            // A quarter turn counter-clockwise, as a positive z angle turns.
            dir = new Vector2(-dir.y, dir.x);
        }
        return new Vector2(Mathf.Round(dir.x), Mathf.Round(dir.y));
    }

    List<Vector2> OpeningsAt(float angle)
    {
        List<Vector2> list = new List<Vector2>();
        int q = Quarter(angle);
        foreach (Vector2 o in _openings)
        {
            list.Add(Turn(o, q));
        }
        return list;
    }

    /// <summary>
    /// The openings where they point now.
    /// </summary>
    List<Vector2> CurOpenings()
    {
        return OpeningsAt(gameObject.transform.localEulerAngles.z);
    }

    bool HasOpening(Vector2 dir)
    {
        foreach (Vector2 o in CurOpenings())
        {
            if (o == dir)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the openings are where they are at the solved angle (a straight pipe turned
    /// half round is solved too).
    /// </summary>
    public bool IsCorrectRot()
    {
        List<Vector2> now = CurOpenings();
        List<Vector2> solved = OpeningsAt(_rotTip);
        if (now.Count != solved.Count)
        {
            return false;
        }
        foreach (Vector2 o in solved)
        {
            if (!now.Contains(o))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Turns the pipe to its solved angle.
    /// </summary>
    public void TipRotate()
    {
        gameObject.transform.DOLocalRotate(new Vector3(0, 0, _rotTip), MyDefine.Pipe_Rot_Time, RotateMode.Fast);
    }

    /// <summary>
    /// The pipe beside the given opening, found with a point query one cell away, or null.
    /// </summary>
    PipeCellBase GetNeighbour(Vector2 dir)
    {
        Vector3 pos = gameObject.transform.position;
        Vector2 size = _parentItem.Size;
        Vector2 probe = new Vector2(pos.x + dir.x * size.x, pos.y + dir.y * size.y);
        RaycastHit2D hit = Physics2D.Raycast(probe, Vector2.zero);
        if (!hit)
        {
            return null;
        }
        return _pipeCellMgr.GetPipeByCollider(hit.collider);
    }

    /// <summary>
    /// Runs the flow of begin from this pipe (reached from from) through the linked pipes. When the
    /// linked pipes hold another begin pipe whose flow has another colour, the two flows meet and
    /// PipeCellMgr mixes them (and runs both again); otherwise the normal pipes take the flow's
    /// colour and the end pipes of that colour are reported.
    /// </summary>
    public void RefreshPipeChain(PipeCellBase from, PipeCellBase begin)
    {
        List<PipeCellBase> chain = new List<PipeCellBase>();
        CollectChain(from, chain);
        foreach (PipeCellBase pipe in chain)
        {
            if (pipe.CurPipeType == PipeType.BeginPipe && pipe != begin && pipe.FlowConfigColor != begin.FlowConfigColor)
            {
                _pipeCellMgr.OnBeginPipeColorConflict(begin, pipe);
                return;
            }
        }
        Color flow = begin.FlowConfigColor;
        foreach (PipeCellBase pipe in chain)
        {
            switch (pipe.CurPipeType)
            {
                case PipeType.NormalPipe:
                    pipe.ParentInitPipe = begin;
                    pipe.ChangePipeColor(TrueColor(flow));
                    break;
                case PipeType.EndPipe:
                    if (MyTools.GetPipeTypeByConfigColor(flow) == MyTools.GetPipeTypeByConfigColor(pipe.ConfigColor))
                    {
                        _pipeCellMgr.OnConnectToEndPipeSuccess(pipe);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Adds this pipe and, through its openings, every pipe linked to it (each once, so a loop of
    /// pipes ends). Begin and end pipes other than the first take the flow but pass it on to no one.
    /// </summary>
    void CollectChain(PipeCellBase from, List<PipeCellBase> chain)
    {
        if (_isDestroyed || chain.Contains(this))
        {
            return;
        }
        chain.Add(this);
        if (chain.Count > 1 && _curPipeType != PipeType.NormalPipe)
        {
            return;
        }
        foreach (Vector2 dir in CurOpenings())
        {
            PipeCellBase next = GetNeighbour(dir);
            if (next != null && next != from && !next.isDestroyed && next.HasOpening(-dir))
            {
                next.CollectChain(this, chain);
            }
        }
    }

    public void ChangePipeColor(Color color)
    {
        _image.color = color;
    }

    public void DoUpdate()
    {
    }

    public void DoClean()
    {
        ParentInitPipe = null;
    }

    public void DoDestroy()
    {
        if (_isDestroyed)
        {
            return;
        }
        _isDestroyed = true;
        ParentInitPipe = null;
        _view.DoDestroy();
    }
}
