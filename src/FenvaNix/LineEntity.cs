/*
 * Base for entities of the line game that sit on the grid. It stores the row, column and scene
 * once, without setters. It then names its transform and places it through CalculatePosition,
 * which subclasses can override.
 */
using UnityEngine;

namespace FenvaNix
{
    public abstract class LineEntity : WEntity
    {
        private int _row;
        private int _column;
        private LineScene _scene;
        private LineGamingScene _gamingScene;

        public LineEntity(int row, int column, LineScene scene)
            : base(WEntry.instance.GetLogic<WEntityPool>(), false, null)
        {
            _row = row;
            _column = column;
            _scene = scene;
            // Both name and CalculatePosition are virtual calls made inside this constructor, so
            // overrides run before any derived constructor body. They can rely only on the row,
            // column and scene that were set just above.
            transform.name = name;
            CalculatePosition();
        }

        public int row
        {
            get
            {
                return _row;
            }
        }

        public int column
        {
            get
            {
                return _column;
            }
        }

        public LineScene scene
        {
            get
            {
                return _scene;
            }
        }

        protected virtual void CalculatePosition()
        {

        }

        public override void DoOnGUI()
        {
            base.DoOnGUI();
        }
    }
}
