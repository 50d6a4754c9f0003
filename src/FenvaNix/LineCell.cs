/*
 * A grid cell in the line-drawing game that draws its own part of a path. Cells form a doubly
 * linked chain through preCell and nextCell. Setting either link, or cellType once the prefab is
 * loaded, calls UpdateSkin. UpdateSkin chooses which child sprites to show (the endpoint disk, an
 * arrow head, corner pieces and edge segments) and tints them all with the colour of the chain's
 * root cell. Mouse events from a WMouseDivertor are subscribed only while a touch is held, and
 * they are passed on to listeners as onMouseOver and onMouseLeave, carrying the cell itself.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace FenvaNix
{
    public class LineCell : LineEntity
    {
        private SpriteRenderer _cellRender;
        private SpriteRenderer _bigRender;
        private SpriteRenderer _lightRender;
        private SpriteRenderer _smallRender;
        /// <summary>
        /// Corner sprites: at most one of the four is turned on, and only for a cell that has both
        /// a previous and a next link.
        /// </summary>
        private SpriteRenderer _cornerTLRender;
        private SpriteRenderer _cornerTRRender;
        private SpriteRenderer _cornerBLRender;
        private SpriteRenderer _cornerBRRender;
        /// <summary>
        /// Edge sprites: each one points toward a linked neighbour on that side, and any number of
        /// them can be on together.
        /// </summary>
        private SpriteRenderer _leftRender;
        private SpriteRenderer _rightRender;
        private SpriteRenderer _topRender;
        private SpriteRenderer _downRender;

        private WMouseDivertor _mouseDivertor;
        /// <summary>
        /// True while the three handlers are attached to _mouseDivertor. It keeps DoUpdate and
        /// CleanGameObject from adding the handlers twice or removing handlers that were never
        /// added.
        /// </summary>
        private bool _inMouseChecking;

        /// <summary>
        /// Chain links to the neighbouring cells of the path. They are read by rootCell, tailCell
        /// and UpdateSkin, and setting them through the properties redraws this cell.
        /// </summary>
        private LineCell _preCell;
        private LineCell _nextCell;

        private CellType _cellType;

        /// <summary>
        /// Not null while a DoSkinScale pulse is running, so a second call made during the pulse is
        /// ignored.
        /// </summary>
        private Tweener _skinTweener;

        public LineCell(int row, int column, LineScene scene)
            : base(row, column, scene)
        {
            // The renderers are looked up in InitGameObject, so every member that touches them
            // checks loadGameobject first.
            LoadGameObject("bundle_resources/assets/wmodels/line_action/block.prefab.bundle", false);
        }

        public event Action<LineCell> onMouseOver;
        public event Action<LineCell> onMouseLeave;

        public override string name
        {
            get
            {
                // Gives, for example, "3-5" for row 3 and column 5. The LineEntity constructor
                // uses this for the transform name, and row and column are already set by then.
                return row + "-" + column;
            }
            set
            {
                // The value is stored in the base class, but this getter never reads it back.
                base.name = value;
            }
        }

        public LineCell rootCell
        {
            get
            {
                // Walks the previous links back to the first cell. That cell returns itself only
                // if its type is determined, so for A(red) ← B ← C, C.rootCell is A. A chain that
                // starts on an undetermined cell gives null.
                if (_preCell != null)
                {
                    return preCell.rootCell;
                }
                if (cellType != CellType.undetermined)
                {
                    return this;
                }
                return null;
            }
        }

        public LineCell tailCell
        {
            get
            {
                // Follows the next links to the last cell. That cell returns itself if it has a
                // previous link or a determined type, so a lone undetermined cell gives null.
                if (_nextCell != null)
                {
                    return _nextCell.tailCell;
                }
                if (_preCell != null)
                {
                    return this;
                }
                if (cellType != CellType.undetermined)
                {
                    return this;
                }
                return null;
            }
        }

        public LineCell preCell
        {
            get
            {
                return _preCell;
            }
            set
            {
                // Only this cell is redrawn. A neighbour's sprites change only when its own link
                // is set.
                _preCell = value;
                UpdateSkin();
            }
        }

        public LineCell nextCell
        {
            get 
            {
                return _nextCell;
            }
            set 
            {
                _nextCell = value;
                UpdateSkin();
            }
        }

        protected override WEntityMachine CreateMachine()
        {
            return new LineCellMachine(this);
        }

        protected override void CalculatePosition()
        {
            base.CalculatePosition();
            // Positions are adjusted only in the gaming scene and only once level data is
            // available; otherwise the base placement is kept.
            if (scene is LineGamingScene)
            {
                LineGamingScene gamingScene = (LineGamingScene)scene;
                if (gamingScene.currentLevelRowData != null)
                {
                    Vector3 offset = Vector3.zero;
                    // Centres the grid on the origin. width2height holds the cell size and
                    // row2column holds the row and column counts. With a cell width of 1.0 and 4
                    // columns, offset.x is -2 + 0.5 = -1.5, so columns 0 to 3 sit at -1.5, -0.5,
                    // 0.5 and 1.5. Rows increase upward along y.
                    offset.x = -gamingScene.currentLevelRowData.width2height.x * gamingScene.currentLevelRowData.row2column.y / 2 + gamingScene.currentLevelRowData.width2height.x / 2;
                    offset.y = -gamingScene.currentLevelRowData.width2height.y * gamingScene.currentLevelRowData.row2column.x / 2 + gamingScene.currentLevelRowData.width2height.y / 2;
                    transform.position = new Vector3(
                        offset.x + gamingScene.currentLevelRowData.width2height.x * column, 
                        offset.y + gamingScene.currentLevelRowData.width2height.y * row, 
                        0
                    );
                }
            }
        }

        protected override void InitGameObject()
        {
            base.InitGameObject();
            if (loadGameobject != null)
            {
                _cellRender = loadGameobject.GetComponent<SpriteRenderer>();
                // Every named child must exist in the prefab; Transform.Find returns null for a
                // missing name, and GetComponent on it then throws.
                _bigRender = loadGameobject.transform.Find("big").GetComponent<SpriteRenderer>();
                _lightRender = loadGameobject.transform.Find("light").GetComponent<SpriteRenderer>();
                _smallRender = loadGameobject.transform.Find("small").GetComponent<SpriteRenderer>();
                _cornerTLRender = loadGameobject.transform.Find("corner_tl").GetComponent<SpriteRenderer>();
                _cornerTRRender = loadGameobject.transform.Find("corner_tr").GetComponent<SpriteRenderer>();
                _cornerBLRender = loadGameobject.transform.Find("corner_bl").GetComponent<SpriteRenderer>();
                _cornerBRRender = loadGameobject.transform.Find("corner_br").GetComponent<SpriteRenderer>();
                _leftRender = loadGameobject.transform.Find("left").GetComponent<SpriteRenderer>();
                _rightRender = loadGameobject.transform.Find("right").GetComponent<SpriteRenderer>();
                _topRender = loadGameobject.transform.Find("top").GetComponent<SpriteRenderer>();
                _downRender = loadGameobject.transform.Find("down").GetComponent<SpriteRenderer>();
                _mouseDivertor = loadGameobject.GetComponent<WMouseDivertor>();
                // Reuses a divertor that the prefab already has and adds one only if it is absent.
                if (_mouseDivertor == null)
                {
                    _mouseDivertor = loadGameobject.AddComponent<WMouseDivertor>();
                }
                _mouseDivertor.enabled = true;
                // This is the first draw with real sprites; links set before the load were drawn
                // only when this call ran.
                UpdateSkin();
                
            }
        }

        protected override void CleanGameObject()
        {
            _cellRender = null;
            _bigRender = null;
            _lightRender = null;
            _smallRender = null;
            _cornerTLRender = null;
            _cornerTRRender = null;
            _cornerBLRender = null;
            _cornerBRRender = null;
            _leftRender = null;
            _rightRender = null;
            _topRender = null;
            _downRender = null;
            // The handlers are removed only if DoUpdate attached them, before the divertor
            // reference is dropped.
            if (_mouseDivertor != null && _inMouseChecking)
            {
                _inMouseChecking = false;
                _mouseDivertor.onMouseEnter -= DoMouseDivertor_onMouseEnter;
                _mouseDivertor.onMouseOver -= DoMouseDivertor_onMouseOver;
                _mouseDivertor.onMouseExit -= DoMouseDivertor_onMouseExit;
            }
            _mouseDivertor = null;
            base.CleanGameObject();
        }

        /// <summary>
        /// Entering does nothing here; only over and exit reach listeners.
        /// </summary>
        protected virtual void DoMouseDivertor_onMouseEnter(Transform obj)
        {
            
        }

        protected virtual void DoMouseDivertor_onMouseOver(Transform obj)
        {
            if (onMouseOver != null)
            {
                onMouseOver(this);
            }
        }

        protected virtual void DoMouseDivertor_onMouseExit(Transform obj)
        {
            if (onMouseLeave != null)
            {
                onMouseLeave(this);
            }
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            // Handlers are attached when a touch starts and removed when it ends, so hovering
            // without pressing raises no cell events.
            if (MyTools.isTouchDown())
            {
                if (!_inMouseChecking && _mouseDivertor != null)
                {
                    _inMouseChecking = true;
                    _mouseDivertor.onMouseEnter += DoMouseDivertor_onMouseEnter;
                    _mouseDivertor.onMouseOver += DoMouseDivertor_onMouseOver;
                    _mouseDivertor.onMouseExit += DoMouseDivertor_onMouseExit;
                }
            }
            else if (_inMouseChecking && _mouseDivertor != null)
            {
                _inMouseChecking = false;
                _mouseDivertor.onMouseEnter -= DoMouseDivertor_onMouseEnter;
                _mouseDivertor.onMouseOver -= DoMouseDivertor_onMouseOver;
                _mouseDivertor.onMouseExit -= DoMouseDivertor_onMouseExit;
            }
        }

        public CellType cellType
        {
            get
            {
                return _cellType;
            }
            set
            {
                _cellType = value;
                // Before load, only the value is stored; InitGameObject draws it later.
                if (loadGameobject != null)
                {
                    UpdateSkin();
                }
            }
        }

        public void UpdateSkin()
        {
            if (loadGameobject != null)
            {
                // The large disk marks a cell whose type is determined, that is, a cell that can
                // act as a root.
                _bigRender.enabled = this.cellType != CellType.undetermined;
                _lightRender.enabled = false;
                // The arrow head marks the current end of a path still being drawn: it has a
                // previous link, no next link, and no determined type of its own.
                _smallRender.enabled = _preCell != null && _nextCell == null && this.cellType == CellType.undetermined;
                _cornerTLRender.enabled = false;
                _cornerTRRender.enabled = false;
                _cornerBLRender.enabled = false;
                _cornerBRRender.enabled = false;
                if (_smallRender.enabled)
                {
                    // The arrow's rotation is chosen from the side where the previous cell lies,
                    // checking rows first and then columns.
                    if (_preCell.row < row)
                    {
                        _smallRender.transform.localEulerAngles = Vector3.zero;
                    }
                    else if (_preCell.row > row)
                    {
                        _smallRender.transform.localEulerAngles = Vector3.forward * 180;
                    }
                    else if (_preCell.column < column)
                    {
                        _smallRender.transform.localEulerAngles = Vector3.forward * -90;
                    }
                    else if (_preCell.column > column)
                    {
                        _smallRender.transform.localEulerAngles = Vector3.forward * 90;
                    }
                }
                else if (_preCell != null && _nextCell != null)
                {
                    // Picks a corner when the path bends. For a previous cell at (r, c+1) and a
                    // next cell at (r+1, c), both neighbours are at a row and column no lower than
                    // this cell's, so corner_tr is used. Straight runs, such as neighbours at (r,
                    // c-1) and (r, c+1), match no branch, so no corner is shown.
                    if(_preCell.row >= row && _preCell.column >= column && _nextCell.row >= row && _nextCell.column >= column)
                    {
                        _cornerTRRender.enabled = true;
                    }
                    else if(_preCell.row <= row && _preCell.column <= column && _nextCell.row <= row && _nextCell.column <= column)
                    {
                        _cornerBLRender.enabled = true;
                    }
                    else if((_preCell.row < row || _nextCell.row < row) && (_preCell.column > column || _nextCell.column > column))
                    {
                        _cornerBRRender.enabled = true;
                    }
                    else if((_preCell.row > row || _nextCell.row > row) && (_preCell.column < column || _nextCell.column < column))
                    {
                        _cornerTLRender.enabled = true;
                    }
                }
                // Because && binds tighter than ||, each side reads as "the previous cell exists
                // and lies that way, or the next cell exists and lies that way". Top means a
                // higher row.
                _leftRender.enabled = _preCell != null && _preCell.column < column || _nextCell != null && _nextCell.column < column;
                _rightRender.enabled = _preCell != null && _preCell.column > column || _nextCell != null && _nextCell.column > column;
                _topRender.enabled = _preCell != null && _preCell.row > row || _nextCell != null && _nextCell.row > row;
                _downRender.enabled = _preCell != null && _preCell.row < row || _nextCell != null && _nextCell.row < row;
                // The colour always comes from the chain's root, so the whole line matches its
                // endpoint's colour.
                CellType rootCellType = rootCell != null ? rootCell.cellType : CellType.undetermined;
                _bigRender.color = _smallRender.color = _downRender.color = _topRender.color = _rightRender.color = _leftRender.color 
                = MyTools.GetColorByCellType(rootCellType, 1);
                _cornerBRRender.color = _cornerBLRender.color = _cornerTRRender.color = _cornerTLRender.color
                = MyTools.GetColorByCellType(rootCellType, 1);
                _lightRender.color = MyTools.GetColorByCellType(rootCellType, 1);
                // The glow is shown only while no touch is held and the cell has at least one
                // link.
                _lightRender.enabled = !MyTools.isTouchDown() && (preCell != null || nextCell != null);
            }
        }

        /// <summary>
        /// Pulses the disk of a typed cell up to 1.1 scale and back to 1.0, taking 0.2 s for each
        /// leg. _skinTweener is cleared only after the second leg finishes.
        /// </summary>
        public void DoSkinScale()
        {
            if (_cellType != CellType.undetermined)
            {
                if (_skinTweener == null)
                {
                    _skinTweener = _bigRender.transform.DOScale(1.1f, 0.2f);
                    _skinTweener.SetEase(Ease.OutBack);
                    _skinTweener.OnComplete(() => 
                    {
                        _skinTweener = _bigRender.transform.DOScale(1.0f, 0.2f);
                        _skinTweener.SetEase(Ease.InOutBack);
                        _skinTweener.OnComplete(() =>
                        {
                            _skinTweener = null;
                        });
                    });
                }
            }
        }
    }
}
