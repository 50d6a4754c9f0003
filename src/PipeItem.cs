using System.Collections.Generic;
using FenvaNix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the pipe board (the pipe_item view under the panel's grid): a button over a box
/// image, holding the pipes that stand in it. A press turns its pipes.
/// </summary>
public class PipeItem : WPoolUIComponent
{
    private PipeCellMgr _pipeCellMgr;

    private Vector2 _curGridPos;
    /// <summary>
    /// The cell's column (x) and row (y, counted from the top), as the map rows give pos.
    /// </summary>
    public Vector2 CurGridPos
    {
        get { return _curGridPos; }
    }

    public RectTransform RectTransform
    {
        get { return rectTf; }
    }

    private Button _pipeBtn;
    public Button PipeBtn
    {
        get { return _pipeBtn; }
    }

    private Image _boxImage;

    private Vector2 _size;
    /// <summary>
    /// The cell's size; a pipe finds the pipe beside an opening one cell away.
    /// </summary>
    public Vector2 Size
    {
        get { return _size; }
    }

    private List<PipeCellBase> _sonPipeList = new List<PipeCellBase>();

    private bool _isTiped;

    public PipeItem(Transform parent, int x, int y, PipeCellMgr pipeCellMgr, Vector2 size) : base("pipe_item", parent)
    {
        _pipeCellMgr = pipeCellMgr;
        _curGridPos = new Vector2(x, y);
        _size = size;

        gameObject.name = "pipe_item_" + x + "_" + y;
        rectTf.sizeDelta = size;

        _pipeBtn = gameObject.GetComponent<Button>();
        _boxImage = GetComponentInNode<Image>("Image_box");
        _boxImage.rectTransform.sizeDelta = size;
        _boxImage.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.pipe, MyDefine.img_box);

        // A cell turns only when it holds a normal pipe (see AddSonPipe).
        _pipeBtn.interactable = false;
        _pipeBtn.onClick.AddListener(OnClickItem);
    }

    void OnClickItem()
    {
        if (_isTiped || !IsNormalPipe())
        {
            return;
        }
        _pipeCellMgr.OnClickForRotate(this);
    }

    public void AddSonPipe(PipeCellBase pipeCellBase)
    {
        _sonPipeList.Add(pipeCellBase);
        // Begin and end pipes stay where the map puts them; only normal pipes are turned.
        _pipeBtn.interactable = IsNormalPipe();
    }

    public List<PipeCellBase> GetSonList()
    {
        return _sonPipeList;
    }

    /// <summary>
    /// True when the cell holds pipes and all of them are normal pipes.
    /// </summary>
    public bool IsNormalPipe()
    {
        if (_sonPipeList.Count == 0)
        {
            return false;
        }
        foreach (PipeCellBase son in _sonPipeList)
        {
            if (son.CurPipeType != PipeType.NormalPipe)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsTiped()
    {
        return _isTiped;
    }

    /// <summary>
    /// True when every pipe of the cell has its openings where they are at its solved angle.
    /// </summary>
    public bool IsCorrectRot()
    {
        foreach (PipeCellBase son in _sonPipeList)
        {
            if (!son.IsCorrectRot())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The hint: turns the cell's pipes to their solved angle, marks the box and locks the cell.
    /// </summary>
    public void TipRotate()
    {
        _isTiped = true;
        _boxImage.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.pipe, MyDefine.pipe_img_box_tiped);
        _pipeBtn.interactable = false;
        foreach (PipeCellBase son in _sonPipeList)
        {
            son.TipRotate();
        }
    }

    public override void DoClean()
    {
        _pipeBtn.onClick.RemoveListener(OnClickItem);
        base.DoClean();
    }

    public override void DoDestroy()
    {
        if (isDestroyed)
        {
            return;
        }
        _sonPipeList.Clear();
        base.DoDestroy();
    }
}
