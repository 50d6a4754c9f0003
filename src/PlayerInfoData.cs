/*
 * Keeps the player's persistent progress in PlayerPrefs through a singleton: level, experience and
 * coins are cached in fields and raise change events, while counters and shop-ad days pass
 * straight through to PlayerPrefs. Setting exp drives levels and coins, so one exp change can fire
 * level and coin events before its own. Per-level best times are loaded lazily from one JSON
 * string into a game-type, difficulty and list index whose entries are the same objects as the
 * serialized list, so UpdateLevelInfo changes both before writing the JSON back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenvaNix;

public class PlayerInfoData : Singleton<PlayerInfoData>
{
    /// <summary>
    /// A value of 0 or below means not yet loaded; the getter then reads PlayerPrefs, defaulting to
    /// 1.
    /// </summary>
    private int _level = -1;
    public event Action<int> onLevelChange;
    public int level
    {
        get
        {
            if(_level<=0)
            {
                _level = PlayerPrefs.GetInt(MyPlayerPrefsKey.level.ToString(), 1);
            }
            return _level;
        }
        set
        {
            // Level only ever rises: an equal or lower value is ignored, with no save and no
            // event.
            if(value>_level)
            {
                _level = value;
                PlayerPrefs.SetInt(MyPlayerPrefsKey.level.ToString(), _level);
                if(onLevelChange!=null)
                {
                    onLevelChange(_level);
                }
            }
        }
    }
    private int _exp=0;
    public event Action<int> onExpChange;
    public int exp
    {
        get
        {
            // Because 0 means not loaded, a stored 0 is reread from PlayerPrefs on each get.
            if (_exp <= 0)
            {
                _exp = PlayerPrefs.GetInt(MyPlayerPrefsKey.exp.ToString(), 0);
            }
            return _exp;
        }
        set
        {
            // Unchanged or negative values are ignored entirely.
            if(_exp!=value && value>=0)
            {
                _exp = value;
                PlayerLevelRowData levelData = MyTools.GetLevelRowData(level+1);
                // Example: at level 3, setting exp to 250 with row 4 needing 100 (award 50) gives
                // level 4, exp 150 and 50 coins; if row 5 needs 200 the loop stops. Exactly
                // reaching reqExp does not level up.
                while (_exp > levelData.reqExp)
                {
                    this.level++ ;
                    _exp -= levelData.reqExp;
                    coin += levelData.award;
                    levelData = MyTools.GetLevelRowData(level+1);
                }
                PlayerPrefs.SetInt(MyPlayerPrefsKey.exp.ToString(), _exp);
                if(onExpChange!=null)
                {
                    onExpChange(_exp);
                }
                // The sound plays on every accepted change, level-ups included.
                WEntry.instance.GetManager<WAudioManager>().Play(10007);
            }
        }
    }
    private int _coin = 0;
    public event Action<int> onCoinChange;
    public int coin
    {
        get
        {
            if (_coin <= 0)
            {
                _coin = PlayerPrefs.GetInt(MyPlayerPrefsKey.coin.ToString(), 0);
            }
            return _coin;
        }
        set
        {
            // Any different value is stored, negative ones included.
            if (_coin != value)
            {
                _coin = value;
                PlayerPrefs.SetInt(MyPlayerPrefsKey.coin.ToString(), _coin);
                if (onCoinChange != null)
                {
                    onCoinChange(value);
                }
            }
        }
    }
    public int WatchVideoCount
    {
        get
        {
            // WATCH_VIDEO_COUNT is returned until a value is stored; defaults in these getters
            // are never written back.
            return PlayerPrefs.GetInt("WatchVideoCount", MyDefine.WATCH_VIDEO_COUNT);
        }
        set
        {
            PlayerPrefs.SetInt("WatchVideoCount", value);
        }
    }

    public int PlayTimeTrack
    {
        get
        {
            return PlayerPrefs.GetInt("PlayTimeTrack", 0);
        }
        set
        {
            PlayerPrefs.SetInt("PlayTimeTrack", value);
        }
    }

    public bool HasRated
    {
        get
        {
            // Only a stored 1 counts as rated.
            return PlayerPrefs.GetInt("HasRated", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("HasRated", value ? 1 : 0);
        }
    }

    #region 商店视频
    /// <summary>
    /// 上次进入商城的一天
    /// </summary>
    public int LastShopAdDay
    {
        // When nothing is stored, the default is today's day of year wrapped at 365, so day 365
        // becomes 0.
        get { return PlayerPrefs.GetInt("LastShopAdDay", System.DateTime.Now.DayOfYear % 365); }
        set { PlayerPrefs.SetInt("LastShopAdDay", value); }
    }
    /// <summary>
    /// 下一个视频刷新的时间
    /// </summary>
    public int NextRefreshShopAdDay
    {
        // The default is the day after LastShopAdDay, wrapped so day 364 gives 0.
        get { return PlayerPrefs.GetInt("NextRefreshShopAdDay", (this.LastShopAdDay + 1) % 365); }
        set { PlayerPrefs.SetInt("NextRefreshShopAdDay", value); }
    }
    /// <summary>
    /// 下一个视频刷新的年
    /// </summary>
    public int NextRefreshShopAdYear
    {
        get { return PlayerPrefs.GetInt("NextRefreshShopAdYear", System.DateTime.Now.Year); }
        set { PlayerPrefs.SetInt("NextRefreshShopAdYear", value); }
    }
    #endregion

    #region 关卡通关信息
    /// <summary>
    /// Built on first use from the saved JSON; its lists share LevelInfoData objects with
    /// _allLevelInfoData.allList.
    /// </summary>
    private Dictionary<EGameType, Dictionary<EDifficulty, List<LevelInfoData>>> _game2diff2levelListDict;
    private AllLevelInfoData _allLevelInfoData;
    private Dictionary<EGameType, Dictionary<EDifficulty, List<LevelInfoData>>> game2diff2levelListDict
    {
        get
        {
            if (_game2diff2levelListDict == null)
            {
                _game2diff2levelListDict = new Dictionary<EGameType, Dictionary<EDifficulty, List<LevelInfoData>>>();
                string dataString = PlayerPrefs.GetString(MyPlayerPrefsKey.game_level_info.ToString(), string.Empty);
                // With no saved string the index stays empty and _allLevelInfoData stays null
                // until UpdateLevelInfo creates it.
                if (string.IsNullOrEmpty(dataString) == false)
                {
                    _allLevelInfoData = JsonUtility.FromJson<AllLevelInfoData>(dataString);
                    foreach (LevelInfoData item in _allLevelInfoData.allList)
                    {
                        EGameType eType = (EGameType)item.eGameType;
                        EDifficulty eDiff = (EDifficulty)item.eDifficulty;
                        if (_game2diff2levelListDict.ContainsKey(eType) == false)
                        {
                            _game2diff2levelListDict.Add(eType, new Dictionary<EDifficulty, List<LevelInfoData>>());
                        }
                        if (_game2diff2levelListDict[eType].ContainsKey(eDiff) == false)
                        {
                            _game2diff2levelListDict[eType].Add(eDiff, new List<LevelInfoData>());
                        }
                        List<LevelInfoData> levelList = _game2diff2levelListDict[eType][eDiff];
                        levelList.Add(item);
                    }

                }
            }
            return _game2diff2levelListDict;
        }
    }

    public event Action<EGameType, EDifficulty, int, float> onLevelInfoChange;

    public void UpdateLevelInfo(EGameType eGameType, EDifficulty eDiff, int levelKey, float passTimes)
    {
        // GetLevelInfo touches the lazy index first, so any saved data is loaded before the null
        // check below; otherwise the saved list would be replaced.
        LevelInfoData item = GetLevelInfo(eGameType, eDiff, levelKey);
        if (item == null)
        {
            item = new LevelInfoData(eGameType, eDiff, levelKey, passTimes);
            if (_allLevelInfoData == null)
            {
                _allLevelInfoData = new AllLevelInfoData();
            }
            _allLevelInfoData.allList.Add(item);
            if (game2diff2levelListDict.ContainsKey(eGameType) == false)
            {
                game2diff2levelListDict.Add(eGameType, new Dictionary<EDifficulty, List<LevelInfoData>>());
            }
            if (game2diff2levelListDict[eGameType].ContainsKey(eDiff) == false)
            {
                game2diff2levelListDict[eGameType].Add(eDiff, new List<LevelInfoData>());
            }
            game2diff2levelListDict[eGameType][eDiff].Add(item);
            Debug.Log("新增通关信息 " + eGameType + " diff " + eDiff + " key " + levelKey + " time " + passTimes);
        }
        else
        {
            // Only a faster time replaces the record: stored 40 with new 35 updates, while 40 or
            // 45 returns early with no save and no event.
            if (item.passTimes <= passTimes)
            {
                return;
            }
            // Unlike the constructor, this keeps the fractional time.
            item.passTimes = passTimes;
            Debug.Log("更新通关信息 " + eGameType + " diff " + eDiff + " key " + levelKey + " time " + passTimes);
        }
        // The data is saved before listeners are told.
        SaveLevelData();
        if (onLevelInfoChange != null)
        {
            onLevelInfoChange(eGameType, eDiff, levelKey, passTimes);
        }
    }

    /// <summary>
    /// 得到某类型某难度的所有关卡数据
    /// </summary>
    public List<LevelInfoData> GetLevelInfoList(EGameType eGameType, EDifficulty eDiff)
    {
        if (game2diff2levelListDict.ContainsKey(eGameType) && game2diff2levelListDict[eGameType].ContainsKey(eDiff))
        {
            // Returns the live cached list, so changes to it alter the index but are not saved by
            // themselves.
            return game2diff2levelListDict[eGameType][eDiff];
        }
        // The empty list is new each call and never added to the index.
        return (new List<LevelInfoData>());
    }

    public LevelInfoData GetLevelInfo(EGameType eGameType, EDifficulty eDiff, int levelKey)
    {
        if (game2diff2levelListDict != null && game2diff2levelListDict.ContainsKey(eGameType) && game2diff2levelListDict[eGameType].ContainsKey(eDiff))
        {
            // Linear scan; the first record with a matching key wins.
            foreach (LevelInfoData item in game2diff2levelListDict[eGameType][eDiff])
            {
                if (item.levelKey == levelKey)
                {
                    return item;
                }
            }
        }
        return null;
    }

    private void SaveLevelData()
    {
        // Null only when nothing was ever loaded or added, and then nothing is written.
        if (_allLevelInfoData != null)
        {
            string dataString = JsonUtility.ToJson(_allLevelInfoData);
            Debug.Log("保持关卡:" + dataString);
            PlayerPrefs.SetString(MyPlayerPrefsKey.game_level_info.ToString(), dataString);
            // PlayerPrefs.Save writes to disk immediately instead of waiting for the application
            // to quit.
            PlayerPrefs.Save();
        }
    }

    #endregion
}
