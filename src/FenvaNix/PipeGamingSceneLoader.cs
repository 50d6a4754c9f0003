/*
 * Pipe-game loader that records the game type, difficulty and level passed into Enter and, during
 * asset loading, warms the component pool with pipe prefabs and loads the pipe atlas.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaNix
{
    public class PipeGamingSceneLoader : PipeSceneLoader
    {
        public override bool Enter(params object[] args)
        {
            if (base.Enter(args))
            {
                // These are read only after base.Enter succeeds. args[2] to args[4] are unboxed as
                // EGameType, EDifficulty and int, so a boxed value of an unrelated type throws
                // InvalidCastException, and fewer than five arguments throw
                // IndexOutOfRangeException.
                CurGameType = (EGameType)args[2];
                CurDifficulty= (EDifficulty)args[3];
                CurLevel = (int)args[4];

                return true;
            }

            return false;
        }
        private int _curLevel;
        public int CurLevel
        {
            get { return _curLevel; }
            set { _curLevel = value; }
        }

        private EDifficulty _curDifficulty;
        public EDifficulty CurDifficulty
        {
            get { return _curDifficulty; }
            set { _curDifficulty = value; }
        }

        private EGameType _curGameType;
        public EGameType CurGameType
        {
            get { return _curGameType; }
            set { _curGameType = value; }
        }

        protected override void LoadOtherAssets()
        {
            base.LoadOtherAssets();
            var sheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<Pipe_mapSheetData>(string.Empty);

            Dictionary<int, Pipe_mapRowData> id2sheet = sheet.key2RowDataDict;
            // One Preload of 50 is issued for each map row, named pipe_ plus the row's type; rows
            // that share a type each issue their own call.
            foreach (var item in id2sheet.Values)
            {
                WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<UIManager>().
                    GetUIAssetShortPath("pipe_" + item.type, UIAssetType.Component), 50);
            }
            //预加载panel里的prefab
            WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<UIManager>().
                GetUIAssetShortPath("pipe_item", UIAssetType.Component), 100);
            WEntry.instance.GetLogic<GameAtlasPool>().PreloadUGUIAtlas(EAtlasType.pipe);
        }
    }
}
