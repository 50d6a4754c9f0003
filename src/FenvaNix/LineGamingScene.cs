/*
 * Runs one level of a grid puzzle in which colored paths join pairs of end cells. CreatePass
 * builds a grid of LineCell objects from a level row, colors each configured path's two end cells
 * and routes every cell's hover event to OnCellMouseOver. Dragging calls TryStartLine on the first
 * cell touched and TryLineTo on each orthogonal neighbor, keeping each color's ordered list in
 * _cellType2LineCellList in step with the cells' preCell/nextCell links, while TryBreak cuts lines
 * that are crossed or retraced. DoUpdate treats a frame with no touch as the end of a drag,
 * refreshes skins and calls CheckSuccess, which passes the level through OnLevelPass. ResetPass,
 * Hint and Revoke work on the same lists, and the static difficulty lookup is filled lazily from
 * the level sheet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

namespace FenvaNix
{

    public class LineGamingScene : LineScene
    {
        public LineGamingScene() { }

        //当前关数
        LineLevelRowData _currentLevelRowData;
        public LineLevelRowData currentLevelRowData { get { return _currentLevelRowData; } }

        /// <summary>
        /// Wraps the first root Camera of the active scene found in Enter; CreatePass calls ReSize
        /// on it with the new level row.
        /// </summary>
        LineGamingCamera _gamingCamera;
        public LineGamingCamera gamingCamera { get { return _gamingCamera; } }

        /// <summary>
        /// 地图上第行和列格子
        /// </summary>
        LineCell[,] _allMapCellArray;
        //key CellType 对应的两个格子初期配置
        Dictionary<CellType, LineCell[]> _cellType2InitCellList = new Dictionary<CellType, LineCell[]>();

        //连线的对应格子信息
        Dictionary<CellType, List<LineCell>> _cellType2LineCellList = new Dictionary<CellType, List<LineCell>>();
        /// <summary>
        /// Colors in the order their lines were last started, most recent at the end; TryStartLine
        /// moves a color to the end on each start and Revoke consumes colors from the end.
        /// </summary>
        List<CellType> _cellTypeHistoryList = new List<CellType>();
        //当前选中的格子
        LineCell _currentCell;
        /// <summary>
        /// Snapshots of lines cut by the current drag, keyed by the cell where the cut happened:
        /// TryBreak stores a copy of the whole cut line, and if that cell is later popped while the
        /// drag retracts, TryBreak rebuilds the cut line from the copy. DoUpdate clears the
        /// snapshots when the touch ends, so a cut becomes permanent only on release.
        /// </summary>
        Dictionary<LineCell, Dictionary<CellType, List<LineCell>>> _cell2cellType2LineListDict = new Dictionary<LineCell, Dictionary<CellType, List<LineCell>>>();


        /// <summary>
        /// Cursor object shown while a line is being dragged and hidden on the first frame without
        /// a touch.
        /// </summary>
        LineCursor _touchCursor;
        /// <summary>
        /// Guide panel reference fetched in Enter; while it is open or opening, TryStartLine and
        /// TryLineTo accept only the cells it is guiding.
        /// </summary>
        LineGuidePanel _guidePanel;
        /// <summary>
        /// Start of the timed attempt, reset by CreatePass and ResetPass; OnLevelPass measures
        /// elapsed seconds from it.
        /// </summary>
        DateTime _startDT;
        /// <summary>
        /// Set by OnLevelPass and cleared by ResetPass; while it is false, DoClean reports a failed
        /// level to the SDK.
        /// </summary>
        bool _isSuccess;

        /// <summary>
        /// Level rows grouped by difficulty, each list sorted ascending by index; being static, it
        /// is shared by every instance of the scene.
        /// </summary>
        static Dictionary<EDifficulty, List<LineLevelRowData>> _diff2levelDataListDict = new Dictionary<EDifficulty, List<LineLevelRowData>>();
        public static Dictionary<EDifficulty, List<LineLevelRowData>> diff2levelDataListDict
        {
            get
            {
                // Filled only while the dictionary is empty, so after the first non-empty read the
                // sheet is not read again.
                if (_diff2levelDataListDict.Count == 0)
                {
                    var allLevelDataDic = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LineLevelSheetData>().key2RowDataDict;
                    EDifficulty ediff = EDifficulty.Easy;
                    List<LineLevelRowData> levelDataList;

                    foreach (var pair in allLevelDataDic)
                    {
                        // The row's numeric difficulty is cast directly to EDifficulty, and rows
                        // are grouped by that value.
                        ediff = (EDifficulty)pair.Value.difficulty;
                        if (!_diff2levelDataListDict.TryGetValue(ediff, out levelDataList))
                        {
                            levelDataList = new List<LineLevelRowData>();
                            _diff2levelDataListDict.Add(ediff, levelDataList);
                        }
                        levelDataList.Add(pair.Value);
                        // Every existing list is re-sorted after each insert, so all lists end up
                        // ordered by index whatever order the sheet yields its rows in.
                        foreach (EDifficulty e in Enum.GetValues(typeof(EDifficulty)))
                        {
                            if (_diff2levelDataListDict.ContainsKey(e))
                                _diff2levelDataListDict[e].Sort((x, y) => x.index.CompareTo(y.index));
                        }
                    }
                }
                return _diff2levelDataListDict;
            }
        }

        /// <summary>
        /// True when levelKey is the key of the lowest-index level of that difficulty; an unknown
        /// difficulty or an empty list gives false. Matching uses key while ordering uses index.
        /// </summary>
        public static bool IsFirstLevel(EDifficulty ediff, int levelKey)
        {
            List<LineLevelRowData> levelDataList;
            if (diff2levelDataListDict.TryGetValue(ediff, out levelDataList))
            {
                return levelDataList.Count > 0 && levelDataList[0].key == levelKey;
            }
            return false;
        }

        /// <summary>
        /// Same test as IsFirstLevel, applied to the highest-index level of the difficulty.
        /// </summary>
        public static bool IsLastLevel(EDifficulty ediff, int levelKey)
        {
            List<LineLevelRowData> levelDataList;
            if (diff2levelDataListDict.TryGetValue(ediff, out levelDataList))
            {
                return levelDataList.Count > 0 && levelDataList[levelDataList.Count - 1].key == levelKey;
            }
            return false;
        }

        #region#### 【  Loader Funs  】 ####
        /// <summary>
        /// Turns off multi-touch so a single finger drives the drag, then wraps the first root
        /// object with a Camera, or null when none exists. It registers camera and cursor with the
        /// scene and opens the gaming panel. The guide panel is only looked up here; CreatePass
        /// decides whether it opens.
        /// </summary>
        public override bool Enter(WSceneLoader loader)
        {
            if (base.Enter(loader))
            {
                Input.multiTouchEnabled = false;
                foreach (var item in WSceneManager.GetActiveScene().GetRootGameObjects())
                {
                    var cameraCom = item.GetComponent<Camera>();
                    if (cameraCom != null)
                    {
                        _gamingCamera = new LineGamingCamera(cameraCom, this);
                        break;
                    }
                }
                if (_gamingCamera == null)
                {
                    _gamingCamera = new LineGamingCamera(null, this);
                }
                this.AddGameObject(_gamingCamera);
                _touchCursor = new LineCursor(this);
                this.AddGameObject(_touchCursor);

                WEntry.instance.GetManager<WUIManager>().OpenPanel<LineGamingPanel>();
                _guidePanel = WEntry.instance.GetManager<WUIManager>().GetPanel<LineGuidePanel>();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A frame with no touch held ends any drag. Because _currentCell is non-null only during a
        /// drag, the skin refresh, snapshot clearing, guide re-show and success check run once per
        /// release rather than on every idle frame.
        /// </summary>
        public override void DoUpdate()
        {
            base.DoUpdate();
            if (!MyTools.isTouchDown())
            {
                if (_touchCursor.transform.gameObject.activeSelf)
                {
                    _touchCursor.transform.gameObject.SetActive(false);
                }
                if (_currentCell != null)
                {
                    _currentCell = null;
                    for (int i = 0; i < _currentLevelRowData.row2column.x; i++)
                    {
                        for (int t = 0; t < _currentLevelRowData.row2column.y; t++)
                        {
                            // All cells are refreshed because a drag may have cut or restored
                            // lines of other colors as well as the dragged one.
                            _allMapCellArray[i, t].UpdateSkin();
                        }
                    }
                    // Dropping the snapshots here makes lines cut during this drag stay cut.
                    _cell2cellType2LineListDict.Clear();
                    if (_guidePanel.isOpened || _guidePanel.isOpening)
                    {
                        _guidePanel.ShowGuide();
                    }
                    if (CheckSuccess())
                    {
                        OnLevelPass();
                    }
                }
            }
            // Keyboard shortcut that runs the same undo as Revoke.
            if (Input.GetKeyDown(KeyCode.H))
            {
                Revoke();
            }
        }

        /// <summary>
        /// Leaving with a level loaded but not passed is reported as a failed level. Each cell's
        /// handlers are detached before the grid reference is dropped, so the cells stop calling
        /// into this scene.
        /// </summary>
        public override void DoClean()
        {
            //失败
            if (!_isSuccess && _currentLevelRowData != null)
            {
                MagicSingleton<MagicSdk>.Instance.failLevel(MyTools.GetSDKLevelInfo((EDifficulty)_currentLevelRowData.difficulty, _currentLevelRowData.index));
            }
            if (_allMapCellArray != null)
            {
                LineCell cell;
                int rowCount = _allMapCellArray.GetLength(0);
                int columnCount = _allMapCellArray.GetLength(1);
                for (int i = 0; i < rowCount; i++)
                {
                    for (int k = 0; k < columnCount; k++)
                    {
                        cell = _allMapCellArray[i, k];
                        cell.onMouseOver -= OnCellMouseOver;
                        cell.onMouseLeave -= OnCellMouseLeave;
                    }
                }
            }
            _currentLevelRowData = null;
            _allMapCellArray = null;
            // Keys are removed here as well, whereas ResetPass only empties the lists.
            _cellType2LineCellList.Clear();
            _cellType2InitCellList.Clear();
            _touchCursor = null;
            _gamingCamera = null;
            
            WEntry.instance.GetManager<WUIManager>().ClosePanel<LineGuidePanel>();
            

            base.DoClean();
        }

        /// <summary>
        /// Hover drives drawing: input over UI is ignored, hovering the current head again does
        /// nothing, and otherwise an ongoing drag is extended to the cell or a new line starts
        /// there.
        /// </summary>
        void OnCellMouseOver(LineCell targetCell)
        {
            if (WEntry.instance.GetManager<UIManager>().IsTouchOrMouseOnUI())
                return;
            if (_currentCell != targetCell)
            {
                if (_currentCell != null)
                {
                    TryLineTo(targetCell);
                }
                else
                {
                    TryStartLine(targetCell);
                }
            }
        }

        void OnCellMouseLeave(LineCell targetCell)
        {
        }

        #endregion

        #region#### 【  连线相关  】 ####

        /// <summary>
        /// 连线到格子
        /// </summary>
        /// <param name="nextCell"></param>
        void TryLineTo(LineCell nextCell)
        {
            List<LineCell> cellList = null;
            // While the guide is showing, only cells on the guided path can be entered.
            if (_guidePanel.isOpened || _guidePanel.isOpening)
            {
                if (!_guidePanel.currentCellList.Contains(nextCell))
                {
                    return;
                }
            }
            // An end cell of another color can never be entered; empty cells and this color's own
            // end cells can.
            if (nextCell.cellType != CellType.undetermined && nextCell.cellType != _currentCell.rootCell.cellType)
            {
                return;
            }
            // Only orthogonal neighbors pass: from (2, 3) the cell (2, 4) has distance 1 and is
            // accepted, while the diagonal (3, 4) has distance 2 and is rejected.
            if (System.Math.Abs(nextCell.row - _currentCell.row) + System.Math.Abs(nextCell.column - _currentCell.column) > 1)
            {
                return;
            }
            LineCell preCell;
            CellType cellTp = _currentCell.rootCell.cellType;
            if (cellTp != CellType.undetermined || _currentCell.preCell != null)
            {
                // Once the line holds more than one cell and its head sits on an end cell of its
                // color, the line is complete and the head may only move back over cells already
                // in it.
                if (_cellType2LineCellList[cellTp].Count > 1 &&
                    _currentCell.cellType == cellTp
                    && !_cellType2LineCellList[cellTp].Contains(nextCell))
                {
                    return;
                }
                // A linked cell is cut out together with everything after it in whichever line
                // owns it. In this line that retracts the drag to nextCell, which is re-appended
                // below; in another color's line it truncates that line and TryBreak keeps a
                // snapshot of it.
                if (nextCell.preCell != null || nextCell.nextCell != null)
                {
                    TryBreak(nextCell, true);
                }
                if (_cellType2LineCellList.TryGetValue(cellTp, out cellList))
                {
                    if (!cellList.Contains(nextCell))
                    {
                        // The new cell is chained after the current tail, so the preCell/nextCell
                        // links follow the list order.
                        if (cellList.Count != 0)
                        {
                            preCell = cellList[cellList.Count - 1];
                            preCell.nextCell = nextCell;
                            nextCell.preCell = preCell;
                        }
                        cellList.Add(nextCell);
                    }
                    _currentCell = nextCell;
                    // Sounds play only while a touch is held; entering an end cell plays a
                    // different clip from entering an empty cell.
                    if (MyTools.isTouchDown())
                        if (_currentCell.cellType != CellType.undetermined)
                        {
                            WEntry.instance.GetManager<WAudioManager>().Play(10011);
                        }
                        else
                            WEntry.instance.GetManager<WAudioManager>().Play(10012);
                }
                else
                {
                    // CreatePass creates a list for every color it assigns, so a missing list
                    // means the line state is inconsistent.
                    Debug.LogError("逻辑异常~");
                    return;
                }

            }
        }

        /// <summary>
        /// 开始连线并断线
        /// </summary>
        /// <param name="targetCell"></param>
        void TryStartLine(LineCell targetCell)
        {
            // In guide mode an end cell is accepted only if it has the guided color and is the
            // first cell of the guided path, and a line cell only if its root has the guided
            // color; other empty cells pass.
            if (WEntry.instance.GetManager<WUIManager>().IsPanelWillOpened<LineGuidePanel>())
            {
                if (targetCell.cellType != CellType.undetermined)
                {
                    if (targetCell.cellType != _guidePanel.currentGuideCellType || _guidePanel.currentCellList[0] != targetCell)
                    {
                        return;
                    }
                }
                if (targetCell.cellType == CellType.undetermined && targetCell.rootCell != null && targetCell.rootCell.cellType != _guidePanel.currentGuideCellType)
                {
                    return;
                }
            }
            // Touching an end cell plays the scale effect on both end cells of that color.
            if (targetCell.cellType != CellType.undetermined)
            {
                foreach (LineCell c in _cellType2InitCellList[targetCell.cellType])
                {
                    c.DoSkinScale();
                }
            }
            // A cell without a rootCell starts nothing.
            if (targetCell.rootCell != null)
            {
                // Touching an end cell restarts its color from scratch: if that end is already in
                // the line, breaking at it clears the whole line; otherwise the line began at the
                // other end, and breaking there clears it instead. Touching a cell in the middle
                // of a line truncates the line after it, and the drag resumes from there.
                if (targetCell.cellType != CellType.undetermined)
                {
                    if (_cellType2LineCellList[targetCell.cellType].Contains(targetCell))
                    {
                        TryBreak(targetCell);
                    }
                    else
                    {
                        foreach (LineCell c in _cellType2InitCellList[targetCell.cellType])
                        {
                            if (c != targetCell)
                            {
                                TryBreak(c);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    TryBreak(targetCell);
                }
                // The touched cell becomes the first cell only when the line is empty; a resumed
                // line keeps its existing first cell.
                _currentCell = targetCell;
                if (_cellType2LineCellList[targetCell.rootCell.cellType].Count == 0)
                {
                    _cellType2LineCellList[targetCell.rootCell.cellType].Add(targetCell);
                }
                if (!_touchCursor.transform.gameObject.activeSelf)
                {
                    _touchCursor.transform.gameObject.SetActive(true);
                }
                foreach (LineCell c in _cellType2LineCellList[_currentCell.rootCell.cellType])
                {
                    c.UpdateSkin();
                }
                if (_guidePanel.isOpened || _guidePanel.isOpening)
                {
                    _guidePanel.HideGuide();
                }
                // Moves this color to the end of the history, so each color appears once, ordered
                // by last start.
                if (_cellTypeHistoryList.Count == 0)
                {
                    _cellTypeHistoryList.Add(_currentCell.rootCell.cellType);
                }
                else
                {
                    if (_cellTypeHistoryList.Contains(_currentCell.rootCell.cellType))
                    {
                        _cellTypeHistoryList.Remove(_currentCell.rootCell.cellType);
                    }
                    _cellTypeHistoryList.Add(_currentCell.rootCell.cellType);
                }
            }
        }

        /// <summary>
        /// 到指定格子断连
        /// </summary>
        /// <param name="targetCell"></param>
        void TryBreak(LineCell targetCell, bool containsSelf = false)
        {
            // Removes cells from the tail of the line holding targetCell. An end cell clears the
            // whole line; for an empty cell the cut stops just after it, or after removing it too
            // when containsSelf is set. Example: for line A, B, C, D with target B, the result is
            // A, B, or just A with containsSelf. Only the first list containing the cell is cut.
            List<LineCell> cellTypeList = null;
            LineCell preCell;
            Dictionary<CellType, List<LineCell>> dict = null;
            // Root color of the drag head, or undetermined when nothing is being dragged; a
            // snapshot is kept whenever the cut line's color differs from this value.
            var curCT = _currentCell != null ? _currentCell.rootCell.cellType : CellType.undetermined;
            foreach (CellType cellType in Enum.GetValues(typeof(CellType)))
            {
                if (!_cellType2LineCellList.TryGetValue(cellType, out cellTypeList))
                {
                    continue;
                }
                if (cellTypeList.Contains(targetCell))
                {
                    if (cellTypeList.Count != 0)
                    {
                        preCell = cellTypeList[cellTypeList.Count - 1];
                        while (cellTypeList.Count != 0)
                        {
                            if (targetCell.cellType == CellType.undetermined)
                            {
                                if (preCell == targetCell && !containsSelf)
                                {
                                    break;
                                }
                                else if (!cellTypeList.Contains(targetCell) && containsSelf)
                                {
                                    break;
                                }
                            }
                            // On the first pass, before anything is removed, the whole line is
                            // copied so it can be restored if the drag later retracts past
                            // targetCell.
                            if (targetCell.cellType == CellType.undetermined && curCT != cellType && dict == null)
                            {
                                dict = new Dictionary<CellType, List<LineCell>>();
                                dict.Add(targetCell.rootCell.cellType, new List<LineCell>());
                                for (int i = 0, t = cellTypeList.Count; i < t; i++)
                                {
                                    dict[targetCell.rootCell.cellType].Add(cellTypeList[i]);
                                }
                            }
                            // Unlinks the popped tail cell from its predecessor on both sides
                            // before removing it from the list.
                            if (preCell.preCell != null)
                            {
                                preCell.preCell.nextCell = null;
                            }
                            preCell.preCell = null;
                            cellTypeList.Remove(preCell);

                            // If the popped cell is where this drag earlier cut another line, that
                            // line is rebuilt from its snapshot: its current cells are unlinked
                            // and removed from the front, then the saved cells are re-added and
                            // chained in order, and the snapshot is discarded.
                            if (preCell != targetCell)
                            {
                                if (_cell2cellType2LineListDict.ContainsKey(preCell))
                                {
                                    Dictionary<CellType, List<LineCell>> cellType2LineList = _cell2cellType2LineListDict[preCell];
                                    foreach (KeyValuePair<CellType, List<LineCell>> pair in cellType2LineList)
                                    {
                                        List<LineCell> cellList = _cellType2LineCellList[pair.Key];
                                        while (cellList.Count != 0)
                                        {
                                            if (cellList[0].nextCell != null)
                                            {
                                                cellList[0].nextCell.preCell = null;
                                            }
                                            cellList[0].nextCell = null;
                                            cellList.RemoveAt(0);
                                        }
                                        for (int i = 0, t = pair.Value.Count; i < t; i++)
                                        {
                                            if (cellList.Count != 0)
                                            {
                                                pair.Value[i].preCell = cellList[cellList.Count - 1];
                                                cellList[cellList.Count - 1].nextCell = pair.Value[i];
                                            }
                                            cellList.Add(pair.Value[i]);
                                        }
                                    }
                                    _cell2cellType2LineListDict.Remove(preCell);
                                }
                            }
                            if (cellTypeList.Count != 0)
                                preCell = cellTypeList[cellTypeList.Count - 1];
                        }
                    }
                    // The loop stops after the first list that contains the cell; the cut sound
                    // plays only while a touch is held.
                    if (MyTools.isTouchDown())
                        WEntry.instance.GetManager<WAudioManager>().Play(10013);
                    break;
                }
            }
            // The snapshot is stored under the cut cell, where the restore step above looks it up
            // when that cell is later popped from the dragged line.
            if (dict != null)
            {
                _cell2cellType2LineListDict.Add(targetCell, dict);
            }
        }
        #endregion

        /// <summary>
        /// Passes when every color's line has at least two cells and ends on a cell of the same
        /// type it started on, and no grid cell lacks both preCell and nextCell. With no level
        /// loaded it returns false.
        /// </summary>
        bool CheckSuccess()
        {
            if (_currentLevelRowData == null)
            {
                return false;
            }
            foreach (var cellList in _cellType2LineCellList.Values)
            {
                if (cellList.Count < 2 || cellList[0].cellType != cellList[cellList.Count - 1].cellType)
                {
                    return false;
                }
            }
            for (int i = 0; i < _currentLevelRowData.row2column.x; i++)
            {
                for (int t = 0; t < _currentLevelRowData.row2column.y; t++)
                {
                    if (_allMapCellArray[i, t].preCell == null && _allMapCellArray[i, t].nextCell == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Records the pass: marks success so DoClean reports no failure, adds the level's exp,
        /// stores the time, reports completion to the SDK and opens the balance panel, then shows
        /// either the rating panel or an interstitial.
        /// </summary>
        private void OnLevelPass()
        {
            _isSuccess = true;
            float pastTime = Convert.ToSingle((DateTime.Now - _startDT).TotalSeconds);
            // Truncates to two decimals: 12.3456 s becomes FloorToInt(1234.56) / 100 = 12.34.
            pastTime = Mathf.FloorToInt(pastTime * 100) / 100f;
            Debug.Log("关卡通过,耗时 " + pastTime);
            Singleton<PlayerInfoData>.Instance.exp += _currentLevelRowData.exp;
            Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Line, (EDifficulty)_currentLevelRowData.difficulty, _currentLevelRowData.key, pastTime);
            MagicSingleton<MagicSdk>.Instance.finishLevel(MyTools.GetSDKLevelInfo((EDifficulty)_currentLevelRowData.difficulty, _currentLevelRowData.key));

            WEntry.instance.GetManager<UIManager>().OpenPanel<BalancePanel>(false, (panel) =>
            {
                ((BalancePanel)panel).RefreshBalanceData((EDifficulty)_currentLevelRowData.difficulty, _currentLevelRowData.index);
            }, EGameType.Line);

            if (MagicSDKUtil.NeedToShowRateBoard())
            {
                WEntry.instance.GetManager<UIManager>().OpenPanel<RatePanel>(false, (panel) =>
                {
                    ((RatePanel)panel).OpenWithCheckCtrl();
                }, EGameType.Line);
            }
            else
            {
                MagicSDKUtil.ShowInterstitial(Singleton<PlayerInfoData>.Instance.PlayTimeTrack);
            }
            MagicSingleton<MagicSdk>.Instance.finishLevel(MyTools.GetSDKLevelInfo((EDifficulty)_currentLevelRowData.difficulty, _currentLevelRowData.index));
        }

        /// <summary>
        /// Loads the level with key sceneKey and builds its board; an unknown key, or the level
        /// that is already loaded, leaves the scene unchanged.
        /// </summary>
        public void CreatePass(int sceneKey)
        {
            var sheetData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LineLevelSheetData>();
            var data = sheetData.GetRowData(sceneKey);
            if (data != null)
            {
                if (_currentLevelRowData != data)
                {
                    _currentLevelRowData = data;
                    WEntry.instance.GetManager<WUIManager>().GetPanel<LineGamingPanel>().UpdateEDifficulty(((EDifficulty)_currentLevelRowData.difficulty).ToString(), _currentLevelRowData.index);
                    // ResetPass runs while the old cells still exist, clearing their links and
                    // reporting a level start when the previous board had drawn lines; CleanPass
                    // then destroys the old cells and drops the line dictionaries.
                    ResetPass();
                    CleanPass();
                    // The grid has row2column.x rows and row2column.y columns, each rounded up.
                    _allMapCellArray = new LineCell[(int)Mathf.Ceil(_currentLevelRowData.row2column.x), (int)Mathf.Ceil(_currentLevelRowData.row2column.y)];
                    LineCell newCell = null;
                    for (int i = 0; i < _currentLevelRowData.row2column.x; i++)
                    {
                        for (int t = 0; t < _currentLevelRowData.row2column.y; t++)
                        {
                            newCell = new LineCell(i, t, this);
                            // Each cell reports hover to OnCellMouseOver; DoClean detaches these
                            // handlers again.
                            newCell.onMouseOver += OnCellMouseOver;
                            newCell.onMouseLeave += OnCellMouseLeave;
                            _allMapCellArray[i, t] = newCell;
                            AddGameObject(newCell);
                        }
                    }
                    // Pool of colors to hand out, every CellType except undetermined; each
                    // accepted path takes one at random and removes it, so no two paths share a
                    // color.
                    List<CellType> mappingCellTypeList = new List<CellType>();
                    CellType cellType = CellType.undetermined;
                    LineCell targetCell;
                    foreach (CellType cell in Enum.GetValues(typeof(CellType)))
                    {
                        if (cell != CellType.undetermined)
                        {
                            mappingCellTypeList.Add(cell);
                        }
                    }
                    Debug.Log("关卡" + _currentLevelRowData.key + " 线条数 " + _currentLevelRowData.lines.Count);
                    int index = -1;
                    foreach (BaseIntList cellIndexList in _currentLevelRowData.lines)
                    {
                        index = UnityEngine.Random.Range(0, mappingCellTypeList.Count);
                        cellType = mappingCellTypeList[index];
                        // A path needs more than two cell indices; shorter ones are logged as
                        // errors and skipped, and their picked color stays in the pool.
                        if (cellIndexList.list.Count > 2)
                        {
                            if (!_cellType2InitCellList.ContainsKey(cellType))
                            {
                                _cellType2InitCellList.Add(cellType, new LineCell[2]);
                            }
                            if (!_cellType2LineCellList.ContainsKey(cellType))
                            {
                                _cellType2LineCellList.Add(cellType, new List<LineCell>());
                            }
                            // Only the first and last indices are colored and stored as the
                            // color's end cells, slot 0 and slot 1; the interior cells stay
                            // undetermined, and only Hint reads the full path again.
                            targetCell = GetCell(cellIndexList.list[0]);
                            targetCell.cellType = cellType;
                            _cellType2InitCellList[cellType][0] = targetCell;
                            targetCell = GetCell(cellIndexList.list[cellIndexList.list.Count - 1]);
                            targetCell.cellType = cellType;
                            _cellType2InitCellList[cellType][1] = targetCell;
                            mappingCellTypeList.Remove(cellType);
                        }
                        else
                        {
                            Debug.LogError("关卡配置错误!");
                        }
                    }
                    _gamingCamera.ReSize(_currentLevelRowData);
                    // The guide opens only when the difficulty value is 1 and this is the first
                    // Easy level; otherwise any open guide is closed.
                    if (_currentLevelRowData.difficulty == 1 && IsFirstLevel(EDifficulty.Easy, _currentLevelRowData.key))
                    {
                        WEntry.instance.GetManager<WUIManager>().OpenPanel<LineGuidePanel>(false, (obj) =>
                        {
                            _guidePanel.ShowGuide();
                        });
                    }
                    else
                    {
                        WEntry.instance.GetManager<WUIManager>().ClosePanel<LineGuidePanel>();
                    }
                    _startDT = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Destroys every cell not yet destroyed and drops the grid and both color dictionaries; it
        /// does nothing when no grid exists.
        /// </summary>
        void CleanPass()
        {
            if (_allMapCellArray != null)
            {
                for (int i = 0; i < _allMapCellArray.GetLength(0); i++)
                {
                    for (int t = 0; t < _allMapCellArray.GetLength(1); t++)
                    {
                        if (!_allMapCellArray[i, t].isDestroyed)
                        {
                            _allMapCellArray[i, t].DoDestroy();
                        }
                    }
                }
                _allMapCellArray = null;
                _cellType2InitCellList.Clear();
                _cellType2LineCellList.Clear();
            }
        }

        /// <summary>
        /// Clears all drawn lines and restarts the attempt, returning false with no side effects
        /// when no line has more than one cell. An SDK exception is logged and rethrown, so the
        /// clearing after it does not run.
        /// </summary>
        public bool ResetPass()
        {
            bool needReset = false;
            foreach (var itr in _cellType2LineCellList.Values)
            {
                if (itr.Count > 1)
                {
                    needReset = true;
                    break;
                }
            }
            if (!needReset)
            {
                return false;
            }
            Singleton<PlayerInfoData>.Instance.PlayTimeTrack += 1;
            try
            {
                MagicSDKUtil.ShowBanner();
                MagicSDKUtil.ShowInterstitial(Singleton<PlayerInfoData>.Instance.PlayTimeTrack);

                MagicSingleton<MagicSdk>.Instance.startLevel(MyTools.GetSDKLevelInfo((EDifficulty)_currentLevelRowData.difficulty, _currentLevelRowData.index));
            }
            catch (Exception ex)
            {
                Debug.LogError("sdk error " + ex);
                throw;
            }
            // The lists are emptied but their keys are kept, so lookups by color in TryStartLine
            // and TryLineTo still find them.
            foreach (CellType cell in _cellType2LineCellList.Keys)
            {
                _cellType2LineCellList[cell].Clear();
            }
            if (_allMapCellArray != null)
            {
                for (int i = 0; i < _allMapCellArray.GetLength(0); i++)
                {
                    for (int t = 0; t < _allMapCellArray.GetLength(1); t++)
                    {
                        _allMapCellArray[i, t].preCell = null;
                        _allMapCellArray[i, t].nextCell = null;
                    }
                }
            }
            if (_guidePanel != null)
            {
                if (_guidePanel.isOpened || _guidePanel.isOpening)
                {
                    _guidePanel.HideGuide();
                }
            }
            _startDT = DateTime.Now;
            _cellTypeHistoryList.Clear();
            _isSuccess = false;
            return true;
        }

        /// <summary>
        /// The flat index is read as row-major, divided by the column count. For example, with 5
        /// columns index 7 gives (1, 2).
        /// </summary>
        public LineCell GetCell(int index)
        {
            if (_allMapCellArray != null)
            {
                int columnCount = _allMapCellArray.GetLength(1);
                return GetCell(Mathf.FloorToInt(index / columnCount), index % columnCount);
            }
            return null;
        }

        /// <summary>
        /// A row or column at or past the grid size logs an error and yields null.
        /// </summary>
        public LineCell GetCell(int row, int column)
        {
            if (_allMapCellArray.GetLength(1) > column)
            {
                if (_allMapCellArray.GetLength(0) > row)
                {
                    return _allMapCellArray[row, column];
                }
                else
                {
                    Debug.LogError(row + " 超出了行范围~");
                }
            }
            else
            {
                Debug.LogError(column + " 超出了列范围~");
            }
            return null;
        }

        /// <summary>
        /// Completes at most one configured path, the first that is not yet full, by replaying its
        /// cells through the normal drag logic. The level is then checked on the next release
        /// frame, as after a drawn line.
        /// </summary>
        public void Hint()
        {
            if (_currentLevelRowData != null)
            {
                LineCell cell;
                CellType cellType = CellType.undetermined;
                bool success = false;
                foreach (var cellIndexList in _currentLevelRowData.lines)
                {
                    for (int i = 0, t = cellIndexList.list.Count; i < t; i++)
                    {
                        cell = GetCell(cellIndexList.list[i]);
                        if (i == 0)
                        {
                            cellType = cell.cellType;
                            // The path's color is read from its first cell, an end cell. A line
                            // already as long as the configured path counts as done even if it
                            // takes another route, and the next path is tried.
                            if (_cellType2LineCellList[cellType].Count == cellIndexList.list.Count)
                            {
                                break;
                            }
                            // Starting from the first end cell clears any existing line of this
                            // color before the replay.
                            TryStartLine(cell);
                        }
                        TryLineTo(cell);
                        if (_cellType2LineCellList[cellType].Count == cellIndexList.list.Count)
                        {
                            success = true;
                            break;
                        }
                    }
                    if (success)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes by color rather than by step: the most recently started color whose line has more
        /// than one cell is cleared completely and removed from the history, and colors passed on
        /// the way are dropped. Example: with history red, blue, where blue holds one cell and red
        /// four, blue is dropped, red is cleared and the history ends empty.
        /// </summary>
        public void Revoke()
        {
            List<LineCell> cellTypeList = null;
            CellType cellType = CellType.undetermined;
            LineCell cell = null;
            while (_cellTypeHistoryList.Count != 0)
            {
                cellType = _cellTypeHistoryList[_cellTypeHistoryList.Count - 1];
                if (_cellType2LineCellList.TryGetValue(cellType, out cellTypeList))
                {
                    if (cellTypeList.Count > 1)
                    {
                        while (cellTypeList.Count != 0)
                        {
                            cell = cellTypeList[cellTypeList.Count - 1];
                            cellTypeList.Remove(cell);
                            cell.preCell = null;
                            if (cellTypeList.Count != 0)
                            {
                                cellTypeList[cellTypeList.Count - 1].nextCell = null;
                            }
                        }
                        _cellTypeHistoryList.Remove(cellType);
                        return;
                    }
                }
                _cellTypeHistoryList.Remove(cellType);
            }
        }
    }
}
