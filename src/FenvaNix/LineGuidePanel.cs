/*
 * Draws a looping finger animation that traces one of the current line level's paths on screen.
 * GetCellLines groups the level's cells by the cell type at the start of each line and records the
 * order in which types first appear. ShowGuide picks the first type with at least two end cells
 * and tweens the finger between their positions, converted from the game camera to the UI camera.
 * HideGuide and Close stop the tween, and Close also clears the cached grouping so that the next
 * guide rebuilds it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace FenvaNix
{
    public class LineGuidePanel : WPanel
    {
        /// <summary>
        /// Set by GetCellLines from the current scene; ShowGuide reads its camera.
        /// </summary>
        LineGamingScene _gamingScene = null;
        Image _fingerImage = null;
        /// <summary>
        /// Maps each line's starting cell type to every cell of the lines that start with it.
        /// _cellTypeOrder holds the same keys in first-seen order.
        /// </summary>
        Dictionary<CellType, List<LineCell>> _type2cellList = new Dictionary<CellType, List<LineCell>>();
        List<CellType> _cellTypeOrder = new List<CellType>();
        CellType _currentGuideCellType;
        /// <summary>
        /// Non-null while the finger is animating; ShowGuide does nothing until it is cleared.
        /// </summary>
        Tweener _guideTweener = null;
        public CellType currentGuideCellType { get { return _currentGuideCellType; } }
        /// <summary>
        /// Returns a new empty list, never null, when the current type has no cached cells.
        /// </summary>
        public List<LineCell> currentCellList
        {
            get
            {
                if (_type2cellList.ContainsKey(_currentGuideCellType))
                {
                    return _type2cellList[_currentGuideCellType];
                }
                return new List<LineCell>();
            }
        }

        public LineGuidePanel() : base("lineguide_panel", int.MinValue)
        { }

        public override void DoStart()
        {
            base.DoStart();

            _fingerImage = GetComponentInNode<Image>("Image_finger");
            _fingerImage.enabled = false;
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            // Polls the G key on every update as a second way to start the guide.
            if (Input.GetKeyDown(KeyCode.G))
            {
                ShowGuide();
            }
        }

        public override void Close(bool direct = false)
        {
            if (_guideTweener != null)
            {
                // The tween is killed without completing, so the finger does not jump to the end
                // of the path.
                _guideTweener.Kill(false);
            }
            _guideTweener = null;
            _type2cellList.Clear();
            _cellTypeOrder.Clear();
            base.Close(direct);
        }

        void GetCellLines()
        {
            CellType currentCellType = CellType.undetermined;
            List<LineCell> lineCellList = new List<LineCell>();
            LineCell tempCell;


            // Checks only the first cell of the first cached type. If that cell is not destroyed,
            // the method returns and keeps the cached grouping; otherwise, or when nothing is
            // cached, the grouping is rebuilt.
            for (int i = 0, iMax = _cellTypeOrder.Count; i < iMax; i++)
            {
                currentCellType = _cellTypeOrder[i];
                lineCellList = _type2cellList[currentCellType];
                for (int j = 0, jMax = lineCellList.Count; j < jMax; j++)
                {
                    if (!lineCellList[j].isDestroyed)
                    {
                        return;
                    }
                    break;
                }
                break;
            }

            _type2cellList.Clear();
            _cellTypeOrder.Clear();
            _gamingScene = WEntry.instance.GetManager<WSceneManager>().currentScene as LineGamingScene;
            if (_gamingScene != null)
            {
                foreach (var lineList in _gamingScene.currentLevelRowData.lines)
                {
                    for (int i = 0, iMax = lineList.list.Count; i < iMax; i++)
                    {
                        tempCell = _gamingScene.GetCell(lineList.list[i]);
                        // The type is read from the first cell of each line and applied to all of
                        // its cells, so a line that starts on type A files every one of its cells
                        // under A.
                        if (i == 0)
                        {
                            currentCellType = tempCell.cellType;
                        }
                        if (!_type2cellList.ContainsKey(currentCellType))
                        {
                            _type2cellList.Add(currentCellType, new List<LineCell>());
                        }
                        _type2cellList[currentCellType].Add(tempCell);
                        if (!_cellTypeOrder.Contains(currentCellType))
                        {
                            _cellTypeOrder.Add(currentCellType);
                        }
                    }
                }
            }
        }
        public void ShowGuide()
        {
            if (_guideTweener == null)
            {
                GetCellLines();

                //设置 _fingerImage的位置 
                //根据传入的Collection<LineCell>获取路径，
                //运行动画

                List<Vector3> positions = new List<Vector3>();
                List<LineCell> lineCellList = new List<LineCell>();
                CellType currentCellType;
                Camera uiCamera = WEntry.instance.GetManager<WUIManager>().camera;
                Camera gamingCamera = _gamingScene.gamingCamera.camera;

                // Indexes into _cellTypeOrder, which has one entry for each key of _type2cellList.
                for (int i = 0, iMax = _type2cellList.Count; i < iMax; i++)
                {
                    currentCellType = _cellTypeOrder[i];
                    lineCellList = _type2cellList[currentCellType];
                    positions.Clear();
                    for (int j = 0, jMax = lineCellList.Count; j < jMax; j++)
                    {
                        // Only cells with no next cell become waypoints.
                        if (lineCellList[j].nextCell == null)
                        {
                            Vector3 tempPosition = gamingCamera.WorldToScreenPoint(lineCellList[j].transform.position);
                            // The panel's z is used as the depth for the screen-to-world
                            // conversion and then set again, which keeps the finger in the panel's
                            // plane.
                            tempPosition.z = gameobject.transform.position.z;
                            tempPosition = uiCamera.ScreenToWorldPoint(tempPosition);
                            tempPosition.z = gameobject.transform.position.z;
                            positions.Add(tempPosition);
                        }
                    }
                    // Stops at the first type with two or more waypoints. If no type qualifies, no
                    // tween is created and _guideTweener stays null.
                    if (positions.Count > 1)
                    {
                        _currentGuideCellType = currentCellType;
                        break;
                    }
                }
                if (positions.Count > 1)
                {
                    _fingerImage.enabled = true;
                    _fingerImage.transform.position = positions[0];
                    // Each pass takes two seconds and starts after half a second; SetLoops(-1)
                    // repeats it until it is killed.
                    _guideTweener = _fingerImage.transform.DOPath(positions.ToArray(), 2.0f);
                    _guideTweener.SetDelay(0.5f);
                    _guideTweener.SetLoops(-1);
                }
            }
        }

        public void HideGuide()
        {
            if (_guideTweener != null)
            {
                // Does nothing when no guide is running.
                _fingerImage.enabled = false;
                _guideTweener.Kill(false);
                _guideTweener = null;
            }
        }
    }
}
