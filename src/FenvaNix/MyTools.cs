/*
 * Static helpers shared by the games: input polling, colour lookups for cell and pipe types, level
 * naming and timer text, a cached lookup of player-level rows, returning to the main scene, and
 * the daily reset of PlayerInfoData's video-watch count. Two static caches live here. The
 * cell-colour table is filled on the first colour request. The level-to-row table is built from
 * the sheet pool on the first level lookup, so sheet data must already be loaded by then.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace FenvaNix
{
    public static class MyTools
    {
        static Dictionary<CellType, Color> _cellType2ColorDict = new Dictionary<CellType, Color>();
        static Dictionary<int, PlayerLevelRowData> _level2RowDataDict = null;

        public static bool isTouchDown()
        {
            // On mobile any touch counts, whatever its phase; elsewhere only a held left mouse
            // button does.
            return (Application.isMobilePlatform && Input.touchCount != 0) ||
            (!Application.isMobilePlatform && Input.GetMouseButton(0));
        }

        public static Color GetColorByCellType(CellType cType, float alpha = 1)
        {
            // Filled once on the first call; a CellType not listed here makes the indexer below
            // throw KeyNotFoundException.
            if (_cellType2ColorDict.Count == 0)
            {
                _cellType2ColorDict.Add(CellType.bule1, new Color32(31, 99, 238, 255));
                _cellType2ColorDict.Add(CellType.ching, new Color32(45, 153, 154, 255));
                _cellType2ColorDict.Add(CellType.green, new Color32(149, 190, 28, 255));
                _cellType2ColorDict.Add(CellType.blue2, new Color32(96, 130, 255, 255));
                _cellType2ColorDict.Add(CellType.undetermined, new Color32(255, 255, 255, 255));
                _cellType2ColorDict.Add(CellType.yellow, new Color32(255, 218, 74, 255));
                _cellType2ColorDict.Add(CellType.orange, new Color32(255, 148, 35, 255));
                _cellType2ColorDict.Add(CellType.pink, new Color32(238, 88, 212, 255));
                _cellType2ColorDict.Add(CellType.purple, new Color32(141, 0, 214, 255));
                _cellType2ColorDict.Add(CellType.brown1, new Color32(195, 57, 24, 255));
                _cellType2ColorDict.Add(CellType.brown2, new Color32(129, 78, 51, 255));
            }

            // The Color32 entries were converted to 0–1 Color components when stored; only r, g
            // and b are kept and the caller's alpha replaces them, so passing 0.5f gives the same
            // hue at half opacity.
            return new Color(_cellType2ColorDict[cType].r,
                _cellType2ColorDict[cType].g,
                _cellType2ColorDict[cType].b,
                alpha);
        }
		public static PipeColorType GetPipeTypeByConfigColor(Color configColor)
		{
			// Matching uses exact component equality with alpha 1, so a config colour that differs
			// in any channel, or in alpha, falls through to White; (1, 0, 0, 1) gives Red.
			if (configColor.Equals(new Color(1.00f, 0.00f, 0.00f)))
				return PipeColorType.Red;
			else if (configColor.Equals(new Color(0.00f, 1.00f, 0.00f)))
				return PipeColorType.Yellow;
			else if (configColor.Equals(new Color(0.00f, 0.00f, 1.00f)))
				return PipeColorType.Blue;
			else if (configColor.Equals(new Color(1.00f, 1.00f, 0.00f)))
				return PipeColorType.Orange;
			else if (configColor.Equals(new Color(1.00f, 0.00f, 1.00f)))
				return PipeColorType.Purple;
			else if (configColor.Equals(new Color(0.00f, 1.00f, 1.00f)))
				return PipeColorType.Green;
			else
				return PipeColorType.White;
		}
		/// <summary>
		/// 获取关卡名
		/// </summary>
		/// <returns>返回的关卡名格式Level_+ level</returns>
		/// <param name="difficulty">当前难度.</param>
		/// <param name="level">当前难度中的第多少关.</param>
		public static string GetSDKLevelInfo(EDifficulty difficulty, int level)
		{
			// MaxPipeLevel levels per difficulty, with difficulty counted from 1. Difficulty 2, level 3
			// gives "level_53".
			return "level_" + (((int)difficulty-1)*MyDefine.MaxPipeLevel +level);
		}

		/// <summary>
		/// 管子配置颜色转成实际需要创建的颜色
		/// </summary>
		public static Color GetTrueColorByPipeColorType(PipeColorType pipeColorType)
		{
			switch (pipeColorType)
			{
			case PipeColorType.Red:
				return new Color(0.88f, 0.02f, 0.12f);
			case PipeColorType.Yellow:
				return new Color(1.00f, 1.00f, 0.00f);
			case PipeColorType.Blue:
				return new Color(0.00f, 0.63f, 1.00f);
			case PipeColorType.Orange:
				return new Color(0.95f, 0.42f, 0.00f);
			case PipeColorType.Purple:
				return new Color(0.59f, 0.13f, 1.00f);
			case PipeColorType.Green:
				return new Color(0.00f, 0.87f, 0.16f);
			default:
				return Color.white;
			}
		}

        /// <summary>
        /// 根据等级返回行数据
        /// </summary>
        /// <param name="level"></param>
        public static PlayerLevelRowData GetLevelRowData(int level)
        {
            // Built once from every PlayerLevelSheetData row, keyed by its level field;
            // Dictionary.Add throws ArgumentException if two rows share a level.
            if (_level2RowDataDict == null)
            {
                _level2RowDataDict = new Dictionary<int, PlayerLevelRowData>();
                var sheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<PlayerLevelSheetData>(string.Empty);
                foreach (var item in sheet.key2RowDataDict)
                {
                    _level2RowDataDict.Add(item.Value.level, item.Value);
                }
            }

            PlayerLevelRowData rData = null;
            // A missing level is logged and null is returned, so callers must handle null.
            if (!_level2RowDataDict.TryGetValue(level, out rData))
            {
                Debug.LogError("缺少等级 " + level + " 的配置信息!");
            }
            return rData;
        }

        public static string FormationTimes(float second)
        {
            int minute = Mathf.CeilToInt(second) / 60;
            // Seconds are rounded up, then split into whole minutes and the seconds mod 60. 125.2
            // gives "2:06", and 59.5 gives "1:00".
            second = Mathf.CeilToInt(second) % 60;
            if(second < 10.0f)
                return minute + ":0" + second;
            return minute + ":" + second;
        }

        public static void BackToMainScene(Action<bool> callback = null)
        {
            // Loads the main scene through MainSceneLoader, with the MainScene logic and 10001 as
            // loader arguments, targeting GamingState and passing the callback on.
            var args = new LoadingStateArgs(WEntry.instance.GetLogic<MainSceneLoader>(), new object[] { WEntry.instance.GetLogic<MainScene>(), 10001 }
                                , typeof(GamingState), null, callback);
            WEntry.instance.gameMachine.Enter<WLoadingState>(args);
		}

        public static void RefreshShopAdBtnState()
        {
            // Resets the count to WATCH_VIDEO_COUNT once the day-of-year reaches the stored next
            // day, or once the year is at least one past the stored year, which covers a stored
            // day past the year's end. For example, a refresh on day 40 stores 41: further calls
            // on day 40 change nothing, and the first call on day 41 resets again.
            if (System.DateTime.Now.DayOfYear >= Singleton<PlayerInfoData>.Instance.NextRefreshShopAdDay
                || (System.DateTime.Now.Year - Singleton<PlayerInfoData>.Instance.NextRefreshShopAdYear) >= 1)
            {
                Singleton<PlayerInfoData>.Instance.WatchVideoCount = MyDefine.WATCH_VIDEO_COUNT;
                Singleton<PlayerInfoData>.Instance.NextRefreshShopAdDay = System.DateTime.Now.DayOfYear + 1;
                Singleton<PlayerInfoData>.Instance.NextRefreshShopAdYear = System.DateTime.Now.Year;
            }
        }
    }
}
