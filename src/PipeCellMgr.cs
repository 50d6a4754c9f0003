/*
 * Builds and runs one pipe-puzzle level. CreateMap selects the sheet rows for the level and can
 * turn the layout a quarter turn. It lays out a grid of PipeItems, attaches a PipeCellBase to each
 * item whose grid position matches a row, and sorts the cells into begin, normal and end lists
 * along with a lookup by collider. Player turns pass through OnClickForRotate onto a stack, so
 * OnBackStep and OnReset can undo them by turning +90. RefreshLinkState traces the flow again from
 * every begin pipe; each end pipe that is reached reports to OnConnectToEndPipeSuccess, and once
 * every end pipe has reported, the scene is told the game succeeded.
 */
using System.Collections.Generic;
using DG.Tweening;
using FenvaNix;
using UnityEngine;

/// <summary>
/// 管理Pipe生成、事件触发、管道连接状态判断
/// </summary>
public class PipeCellMgr : ManagerBase
{
    //所有Pipe数据列表
    private List<Pipe_mapRowData> _pipeMapRowList = new List<Pipe_mapRowData>();

    //  掐-管道 的对应
    private Dictionary<Collider2D, PipeCellBase> _collider_Pipe_Dic = new Dictionary<Collider2D, PipeCellBase>();

    //全部管道列表
    private List<PipeCellBase> _sumPipeList = new List<PipeCellBase>();
    //中间管道列表
    private List<PipeCellBase> _normalPipeList = new List<PipeCellBase>();
    //起点管道列表
    private List<PipeCellBase> _beginPipeList = new List<PipeCellBase>();
    //终点管道列表
    private List<PipeCellBase> _endPipeList = new List<PipeCellBase>();

    /// <summary>
    /// Scratch out-variable for GetPipeByCollider; it keeps the last value found.
    /// </summary>
    private PipeCellBase _toGetPipe;

    private List<PipeItem> _pipeItemList = new List<PipeItem>();
    //堆栈，保存已经旋转过的PipeItem
    private Stack<PipeItem> _pipeItemRotateStack = new Stack<PipeItem>();
    //临时底端管道列表，辅助过关判定
    private List<PipeCellBase> _tempEndPipeList = new List<PipeCellBase>();

    public PipeCellMgr(WScene scene, Pipe_mapSheetData pipeMapSheetData) : base(scene)
    {
        // Rows for every level are kept, and CreateMap filters them by level on each call.
        foreach (Pipe_mapRowData rowData in pipeMapSheetData.key2RowDataDict.Values)
        {
            _pipeMapRowList.Add(rowData);
        }
    }

    /// <summary>
    /// 清除地图
    /// </summary>
    public void ClearMap()
    {
        ClearData();
    }

    /// <summary>
    /// 创建地图
    /// 最大是 6 X 6 的地图尺寸
    /// </summary>
    /// <param name="curModeLevel">level  假如level = 1  代表的是 Easy  的 1关</param>
    /// <param name="width">地图宽度</param>
    /// <param name="height">地图高度</param>
    /// <param name="needRot">需要旋转地图</param>
    /// <param name="needGuide">需要引导</param>
    public void CreateMap(int curModeLevel,int width,int height,PipeGamingPanel pipeGamingPanel,bool needRot,bool needGuide)
    {
        //地图数据
        List<Pipe_mapRowData> curLevelPipeList = new List<Pipe_mapRowData>();
        //获取当前地图存储的pipeData
        foreach (Pipe_mapRowData pipeData in _pipeMapRowList)
        {
            if (pipeData.level.Equals(curModeLevel))
            {
                curLevelPipeList.Add(pipeData);
            }
        }
        // A separate list is used because RotateMatrix clears the list passed to it; this way
        // curLevelPipeList stays intact when no rotation is applied.
        List<Pipe_mapRowData> rotatedPipeList = new List<Pipe_mapRowData>();
        rotatedPipeList.AddRange(curLevelPipeList);
        //管道旋转操作
        if (needRot)
        {
            // Width is passed as the row count and height as the column count; RotateMatrix
            // matches pos.x against its column index and pos.y against its row index.
            rotatedPipeList = RotateMatrix(rotatedPipeList, width, height);
        }
        //获取单块大小
        Vector2 pipeSize = pipeGamingPanel.InitItemContent(width, height);
        //获取背景
        RectTransform pipeBg = pipeGamingPanel.BG;
        //初始化管道平面基础
        for (int j = 0; j < height; j++)
        {
            // Items are added row by row, so before any shuffle the item at (i, j) sits at index j
            // * width + i.
            for (int i = 0; i < width; i++)
            {
                CreatePipeItem(pipeBg, i, j, pipeSize);
            }
        }
        //遍历生成游戏管道
        foreach (Pipe_mapRowData rowData in needRot ? rotatedPipeList : curLevelPipeList)
        {
            foreach (PipeItem item in _pipeItemList)
            {
                // Each row goes onto the first item at its position. Several rows at the same
                // position all end up on that item, and a row with no matching item is dropped.
                if (item.CurGridPos.Equals(rowData.pos))
                {
                    PipeCellBase pipeCellBase = new PipeCellBase(item, rowData.rotZ, rowData.rotTip, rowData.color, rowData.type, this);
                    item.AddSonPipe(pipeCellBase);
                    AddToPipeList(pipeCellBase);
                    break;
                }
            }
        }
        //管道打散显示  时候列表数据
        List<PipeItem> guidePipeList = new List<PipeItem>();
        //不需要引导  
        if (!needGuide)
        {
            //打乱顺序
            _pipeItemList = GetRandomList(_pipeItemList);
        }
        //需要引导
        else
        {
            //存储需要引导的节点
            for (int i = _pipeItemList.Count - 1; i >= 0; i--)
            {
                // Normal items are collected from the end of the list toward the start, and this
                // is the order the guide receives them.
                if (_pipeItemList[i].IsNormalPipe())
                {
                    Debug.Log("pipe item 加入" + _pipeItemList[i].RectTransform.name);
                    guidePipeList.Add(_pipeItemList[i]);
                }
            }
        }
        //延时0.1f再刷新状态
        DOVirtual.DelayedCall(0.1f, delegate
        {
            // Links are first evaluated 0.1 s after creation, and the guide panel is opened only
            // then.
            RefreshLinkState();
            //需要引导
            if (needGuide)
            {
                WEntry.instance.GetManager<UIManager>().OpenPanel<PipeGuidePanel>(false, delegate (WPanel panel)
                {
                    ((PipeGuidePanel)panel).BeginGuide(guidePipeList);
                });
            }
        });
    }

    //随机插入方式打乱顺序
    List<PipeItem> GetRandomList(List<PipeItem> pipeItems)
    {
        // Builds the new list by inserting each item at a random index from 0 to i. With items a,
        // b and c, a goes in first, b goes in front of or behind it, and c can take any of the
        // three slots.
        List<PipeItem> pipeItemList = new List<PipeItem>();

        for (int i = 0; i < pipeItems.Count; i++)
        {
            // Random.Range(int, int) excludes its upper bound, so Range(0, i + 1) may also put the
            // item at the end.
            pipeItemList.Insert(Random.Range(0, i + 1), pipeItems[i]);
        }

        return pipeItemList;
    }

    /// <summary>
    /// 旋转矩阵
    /// </summary>
    /// <param name="data">原矩阵</param>
    /// <param name="row">行数</param>
    /// <param name="col">列数</param>
    private List<Pipe_mapRowData> RotateMatrix(List<Pipe_mapRowData> data, int row, int col)
    {
        //数据顺时针旋转90度
        PipeDataInfo[,] sourceInfos = new PipeDataInfo[col, row];
        //存储原始数据
        for (int rowIndex = 0; rowIndex < row; rowIndex++)
        {
            for (int colIndex = 0; colIndex < col; colIndex++)
            {
                bool isNeedBreak = false;
                foreach (Pipe_mapRowData rowData in data)
                {
                    // pos holds floats, so Mathf.Approximately is used to match it against the
                    // integer indices. Every row at a cell is kept, not only the first.
                    if (Mathf.Approximately(rowData.pos.x, colIndex) && Mathf.Approximately(rowData.pos.y, rowIndex))
                    {
                        if (sourceInfos[colIndex, rowIndex] == null)
                        {
                            sourceInfos[colIndex, rowIndex] = new PipeDataInfo();
                            sourceInfos[colIndex, rowIndex].PipeDataList.Add(rowData);
                        }
                        else
                        {
                            sourceInfos[colIndex, rowIndex].PipeDataList.Add(rowData);
                        }
                        isNeedBreak = true;
                    }
                }
                if (!isNeedBreak)
                {
                    sourceInfos[colIndex, rowIndex] = null;
                }
            }
        }

        PipeDataInfo[,] rotatedInfos = new PipeDataInfo[col, row];
        for (int colIndex = 0; colIndex < row; colIndex++)//遍历行
        {
            for (int rowIndex = 0; rowIndex < col; rowIndex++)
            {
                rotatedInfos[colIndex, rowIndex] = sourceInfos[col - rowIndex - 1, colIndex];
            }
        }

        List<Pipe_mapRowData> rotDataAfter = new List<Pipe_mapRowData>();
        //获取旋转后的值
        for (int rowIndex = 0; rowIndex < row; rowIndex++)
        {
            for (int colIndex = 0; colIndex < col; colIndex++)
            {
                if (rotatedInfos[colIndex, rowIndex] != null)
                {
                    //有 具体值
                    foreach (Pipe_mapRowData rowData in rotatedInfos[colIndex, rowIndex].PipeDataList)
                    {
                        // A copy of the entry is turned, so the sheet's own row is left as it is.
                        Pipe_mapRowData newRowData = new Pipe_mapRowData { key = rowData.key, level = rowData.level, rotZ = rowData.rotZ, rotTip = rowData.rotTip, color = rowData.color, type = rowData.type };
                        newRowData.pos = new Vector2(colIndex, rowIndex);
                        newRowData.rotZ -= 90;
                        newRowData.rotTip -= 90;
                        rotDataAfter.Add(newRowData);
                    }
                }
            }
        }
        // Empties the caller's list, which is why CreateMap passes a copy.
        data.Clear();
        return rotDataAfter;
    }

    //根据掐的id  返回对应掐的数据
    public PipeCellBase GetPipeByCollider(Collider2D collider)
    {
        // An unknown collider logs an error and gives null, so callers must handle a null result.
        if (_collider_Pipe_Dic.TryGetValue(collider, out _toGetPipe))
        {
            return _toGetPipe;
        }
        Debug.LogError("_collider_Pipe_Dic 不包含  " + collider.name);
        return null;
    }

    //储存管道碰撞体  对应的 pipe数据
    private void AddToPipeList(PipeCellBase toCreateCellBase)
    {
        _sumPipeList.Add(toCreateCellBase);
        // Dictionary.Add throws if the same collider is registered twice.
        _collider_Pipe_Dic.Add(toCreateCellBase.SelfCollider2D, toCreateCellBase);
        //分配掐
        switch (toCreateCellBase.CurPipeType)
        {
            case PipeType.BeginPipe:
                _beginPipeList.Add(toCreateCellBase);
                break;
            case PipeType.EndPipe:
                _endPipeList.Add(toCreateCellBase);
                break;
            case PipeType.NormalPipe:
                _normalPipeList.Add(toCreateCellBase);
                break;
        }
    }
    //创建管道item
    private void CreatePipeItem(Transform parent, int x, int y, Vector2 pipeSize)
    {
        _pipeItemList.Add(new PipeItem(parent, x, y, this, pipeSize));
    }

    public override void DoUpdate()
    {
        foreach (PipeCellBase pipeCell in _sumPipeList)
        {
            pipeCell.DoUpdate();
        }
    }
    /// <summary>
    /// pipeItem点击处理（旋转）
    /// </summary>
    /// <param name="pipeItem"></param>
    /// <param name="rotAngle"></param>
    public void OnClickForRotate(PipeItem pipeItem, float rotAngle = -90)
    {
        // Clicks are ignored while the last rotation tween is still playing.
        if (_rotateTween != null)
        {
            if (_rotateTween.IsPlaying())
            {
                return;
            }
        }
        WEntry.instance.GetManager<WAudioManager>().Play(10015);
        //加入旋转堆栈
        _pipeItemRotateStack.Push(pipeItem);
        //开始旋转
        PipeRot(pipeItem, rotAngle);
        // In guide mode, each accepted click moves the guide on one step.
        if (((PipeGamingScene)_curScene).BIsInGuideMode)
        {
            WEntry.instance.GetManager<UIManager>().GetPanel<PipeGuidePanel>().DoNextGuide();
        }
    }
    /// <summary>
    /// angle is relative: clicks pass -90 and undo passes +90, so one undo cancels one click.
    /// </summary>
    public void PipeRot(PipeItem toRotPipe, float angle)
    {
        foreach (PipeCellBase sonPipe in toRotPipe.GetSonList())
        {
            // Only the last child's tween is kept in _rotateTween. Every child refreshes the links
            // when its tween completes. A turn still running on the child is completed first, so
            // the new relative turn starts from where that one ends.
            sonPipe.gameObject.transform.DOKill(true);
            _rotateTween = sonPipe.gameObject.transform.DOLocalRotate(new Vector3(0, 0, angle), MyDefine.Pipe_Rot_Time, RotateMode.Fast).SetRelative(true).
                OnComplete(RefreshLinkState);
        }
    }

    //回退一步
    private Tween _rotateTween;
    /// <summary>
    /// Pops the latest rotated item and turns it by +90. Items whose IsTiped is true are popped
    /// without turning, and the call recurses to the next item, so a hint is never undone. An empty
    /// stack does nothing. With isUnique set, the call returns while a turn is playing.
    /// </summary>
    public void OnBackStep(bool autoRefreshState, bool isUnique)
    {
        if (isUnique)
        {
            if (_rotateTween != null)
            {
                if (_rotateTween.IsPlaying())
                {
                    return;
                }
            }
        }
        if (_pipeItemRotateStack.Count > 0)
        {
            if (_pipeItemRotateStack.Peek().IsTiped())
            {
                _pipeItemRotateStack.Pop();
                OnBackStep(autoRefreshState, isUnique);
                return;
            }
            PipeRot(_pipeItemRotateStack.Pop(), 90);
            if (autoRefreshState)
            {   
                DOVirtual.DelayedCall(0.5f, delegate
                {
                    RefreshLinkState();
                });
            }          
        }
    }
    /// <summary>
    /// 提示
    /// </summary>
    public void OnTip()
    {
        // Integer division: 10 normal pipes give 2 hints, and fewer than 4 give none.
        int needTipCount = _normalPipeList.Count / 4;
        int curTipCount = 0;
        // Walks the items in list order, which may be shuffled, and hints only normal items that
        // are neither hinted nor already correct.
        foreach (PipeItem pipeItem in _pipeItemList)
        {
            //中间掐   && 没有正确旋转  &&  没有被点亮  
            if (pipeItem.IsNormalPipe() && !pipeItem.IsTiped() && !pipeItem.IsCorrectRot())
            {
                if (curTipCount < needTipCount)
                {   
                    TipRotate(pipeItem);
                    curTipCount++;
                }
                else
                {
                    break;
                }
            }
        }
        DOVirtual.DelayedCall(0.6f, delegate
        {
            RefreshLinkState();
        });
    }
    /// <summary>
    /// 重置OnReset
    /// </summary>
    public void OnReset()
    {
        // Each OnBackStep call pops at least one entry, so the loop ends. Passing false for
        // isUnique undoes the turns without waiting for tweens, and a single refresh follows.
        while (_pipeItemRotateStack.Count > 0)
        {
            OnBackStep(false, false);
        }
        DOVirtual.DelayedCall(0.6f, delegate
        {
            RefreshLinkState();
        });
    }
    private void TipRotate(PipeItem pipeItem)
    {
        pipeItem.TipRotate();
    }

    /// <summary>
    /// 清理数据（进入下一级）
    /// </summary>
    private void ClearData()
    {
        foreach (PipeCellBase pipeCell in _sumPipeList)
        {
            // Cells that are already destroyed are skipped.
            if (!pipeCell.isDestroyed)
                pipeCell.DoDestroy();
        }
        foreach (PipeItem pipeItem in _pipeItemList)
        {
            pipeItem.DoDestroy();
        }
        // Every list and the stack are emptied so the next CreateMap starts from nothing.
        _sumPipeList.Clear();
        _collider_Pipe_Dic.Clear();
        _beginPipeList.Clear();
        _endPipeList.Clear();
        _normalPipeList.Clear();
        _tempEndPipeList.Clear();
        _pipeItemRotateStack.Clear();
        _pipeItemList.Clear();
    }

    public override void DoClean()
    {
        // Every cell and item is cleaned first; ClearData then destroys them and empties the
        // lists.
        foreach (PipeCellBase pipeCell in _sumPipeList)
        {
            pipeCell.DoClean();
        }
        foreach (PipeItem pipeItem in _pipeItemList)
        {
            pipeItem.DoClean();
        }
        ClearData();
    }

    //状态刷新
    public void RefreshLinkState()
    {
        //重置临时终点掐 列表
        _tempEndPipeList.Clear();
        //起点到终点 遍历
        foreach (PipeCellBase beginPipeCell in _beginPipeList)
        {
            // The flow colour starts from the configured colour, dropping any mix left by an
            // earlier OnBeginPipeColorConflict.
            beginPipeCell.FlowConfigColor = beginPipeCell.ConfigColor;
            beginPipeCell.RefreshPipeChain(beginPipeCell, beginPipeCell);
        }
        //将短掐 设为白色
        foreach (PipeCellBase normalPipeCell in _normalPipeList)
        {
            // A normal pipe whose ParentInitPipe is still null after the traces is painted white.
            // The field is then reset so the next refresh starts clear.
            if (normalPipeCell.ParentInitPipe == null)
            {
                normalPipeCell.ChangePipeColor(MyDefine.Color_White);
            }
            normalPipeCell.ParentInitPipe = null;
        }
    }

    /// <summary>
    /// 两根起点 或掐接触  颜色积累
    /// </summary>
    /// <param name="beginPipe1"></param>
    /// <param name="beginPipe2"></param>
    public void OnBeginPipeColorConflict(PipeCellBase beginPipe1, PipeCellBase beginPipe2)
    {
        // The colours add per channel: red (1,0,0) and blue (0,0,1) give (1,0,1). Alpha is set
        // back to 1 because two alphas would sum to 2.
        Color newColor = beginPipe1.ConfigColor + beginPipe2.ConfigColor;
        newColor.a = 1;
        beginPipe1.FlowConfigColor = beginPipe2.FlowConfigColor = newColor;
        beginPipe1.RefreshPipeChain(beginPipe1, beginPipe1);
        beginPipe2.RefreshPipeChain(beginPipe2, beginPipe2);
    }

    //连接到终点data
    public void OnConnectToEndPipeSuccess(PipeCellBase endPipe)
    {
        // Only registered end pipes count, and each one is counted once per refresh.
        if (_endPipeList.Contains(endPipe))
        {
            if (!_tempEndPipeList.Contains(endPipe))
            {
                _tempEndPipeList.Add(endPipe);
            }
        }
        //全部相连  则游戏成功
        if (_tempEndPipeList.Count.Equals(_endPipeList.Count))
        {
            //管理器处理
            ((PipeGamingScene)_curScene).OnGameSuccess();
        }
    }

    /// <summary>
    /// Groups all the rows that share one grid cell so RotateMatrix moves them together.
    /// </summary>
    private class PipeDataInfo
    {
        public List<Pipe_mapRowData> PipeDataList = new List<Pipe_mapRowData>();
    }
}
