/*
 * Runs a pipe puzzle level. Enter copies difficulty, level and game type from the loader, creates
 * the PipeCellMgr and opens PipeGamingPanel, and half a second later builds the map through
 * OnSelectLevel. CreateWorld turns a difficulty and level into a level sheet key, switches guide
 * mode and asks PipeCellMgr to create the map. DoUpdate forwards each frame to the managers.
 * Player actions (back step, tip, reset, restart, next level) go either to PipeCellMgr or back
 * through the loading state, and report to the SDK. A static dictionary groups the level rows by
 * difficulty; it is built on first read and shared by every instance.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace FenvaNix {
    public class PipeGamingScene : PipeScene {
        /// <summary>
        /// Static cache of level rows grouped by difficulty. It is filled on the first read of
        /// diff2levelDataListDict and never cleared.
        /// </summary>
        static private Dictionary<EDifficulty, List<Pipe_levelRowData>> _diff2levelDataListDict = new Dictionary<EDifficulty, List<Pipe_levelRowData>>();
        static public Dictionary<EDifficulty, List<Pipe_levelRowData>> diff2levelDataListDict {
            get {
                // The cache is built only while it is empty. If the sheet has no rows, it is
                // rebuilt on every read and stays empty.
                if (_diff2levelDataListDict.Count == 0) {
                    EDifficulty eDifficulty = EDifficulty.Easy;
                    foreach (var kv in WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<Pipe_levelSheetData>().key2RowDataDict) {
                        // The row's mode number is used directly as the EDifficulty value. Each
                        // list keeps the order in which key2RowDataDict enumerates its rows.
                        eDifficulty = (EDifficulty)kv.Value.mode;
                        List<Pipe_levelRowData> list;
                        if (_diff2levelDataListDict.TryGetValue(eDifficulty, out list) == false) {
                            list = new List<Pipe_levelRowData>();
                            _diff2levelDataListDict.Add(eDifficulty, list);
                        }
                        list.Add(kv.Value);
                    }
                }
                return _diff2levelDataListDict;
            }
        }
        /// <summary>
        /// True only when ediff has rows and the first row in its list has key levelKey. A
        /// difficulty with no rows gives false.
        /// </summary>
        static public bool IsFirstLevel(EDifficulty ediff, int levelKey) {
            List<Pipe_levelRowData> list;
            if(diff2levelDataListDict.TryGetValue(ediff,out list)) {
                return list.Count>0 && list[0].key == levelKey;
            }
            return false;
        }
        /// <summary>
        /// The next difficulty after ediff that the level sheet holds, or Easy after the last of them.
        /// </summary>
        static EDifficulty NextDifficulty(EDifficulty ediff) {
            // Difficulties with no rows are skipped. Starting from Expert, the loop body never
            // runs and Easy is returned.
            for (EDifficulty next = ediff + 1; next <= EDifficulty.Expert; next++) {
                if (diff2levelDataListDict.ContainsKey(next)) {
                    return next;
                }
            }
            return EDifficulty.Easy;
        }
        private PipeGamingCamera _gamingCamera;		
        public PipeGamingCamera gamingCamera { get { return _gamingCamera; } }
        /// <summary>
        /// Levels count from 1, matching the level field that GetModelLevel compares against.
        /// </summary>
        private int _curLevel = 1;

        /// <summary>
        /// 是否进入新手教学关
        ///</summary>
        private bool _bIsInGuideMode;
        public bool BIsInGuideMode {
            get { return _bIsInGuideMode; }
            set { _bIsInGuideMode = value; }
        }

        /// <summary>
        /// 当前选择的难度
        /// </summary>
        private EDifficulty _curDifficulty;
        public EDifficulty CurDifficulty {
            get { return _curDifficulty; }
            set { _curDifficulty = value; }
        }

        private EGameType _curGameType;
        public EGameType CurGameType {
            get { return _curGameType; }
            set { _curGameType = value; }
        }

        public int CurLevel {
            get { return _curLevel; }
            set { _curLevel = value; }
        }

        /// <summary>
        /// 当前加载的模型ID
        /// </summary>
        private int _curModelLevel = 10001;

        /// <summary>
        /// 管理器
        /// </summary>
        private List<ManagerBase> _mgrList = new List<ManagerBase>();

        /// <summary>
        /// 管道类CellMgr
        ///</summary>
        private PipeCellMgr _pipeCellMgr;

        /// <summary>
        /// Cached by InitMgr. Every method that uses a panel reads it, so InitMgr must run first.
        /// </summary>
        private UIManager _uiMgr;

        /// <summary>
        /// 当前加载的数据集合
        /// </summary>
        private Dictionary<int, Pipe_levelRowData> _curLevelInfo;

        /// <summary>
        /// 开始的时间
        /// </summary>
        private float _startTime;

        /// <summary>
        /// 是否游戏成功标记
        ///</summary>
        private bool _bIsGameSuccess;
        public bool BIsGameSuccess {
            get { return _bIsGameSuccess; }
            set { _bIsGameSuccess = value; }
        }

        public PipeGamingScene() {
        }

        /// <summary>
        /// Setup happens only if base.Enter accepts the loader; otherwise Enter returns false and
        /// changes nothing.
        /// </summary>
        public override bool Enter(WSceneLoader loader) {
            if (base.Enter(loader)) {
                // 在游戏场景中禁用多点触控
                Input.multiTouchEnabled = false;

                // The cast throws InvalidCastException if the loader is not a
                // PipeGamingSceneLoader.
                PipeGamingSceneLoader cSceneLoader = (PipeGamingSceneLoader)loader;

                CurDifficulty = cSceneLoader.CurDifficulty;
                CurLevel = cSceneLoader.CurLevel;
                CurGameType = cSceneLoader.CurGameType;

                InitMgr();

                // The map is built 0.5 seconds after Enter returns, using the difficulty and level
                // set at that moment.
                DOVirtual.DelayedCall(0.5f, () => { this.OnSelectLevel(CurDifficulty, CurLevel); });
                Debug.Log("playertime +++   " + Singleton<PlayerInfoData>.Instance.PlayTimeTrack);
                // The counter is logged, incremented on every Enter, and the new value is passed
                // to ShowInterstitial.
                Singleton<PlayerInfoData>.Instance.PlayTimeTrack++;
                try {
                    MagicSDKUtil.ShowBanner();
                    MagicSDKUtil.ShowInterstitial(Singleton<PlayerInfoData>.Instance.PlayTimeTrack);
                    MagicSDK.MagicSingleton<MagicSDK.MagicSdk>.Instance.startLevel(MyTools.GetSDKLevelInfo(CurDifficulty, CurLevel));
                } catch (System.Exception e) {
                    Debug.LogError("sdk error " + e);
                    // The exception is rethrown after logging, so Enter ends with it and does not
                    // return true.
                    throw;
                }

                return true;
            }
            return false;
        }

        public void OnSelectLevel(EDifficulty difficulty, int level) {
            CurDifficulty = difficulty;
            CurLevel = level;
            // 加载地图
            CreateWorld((int)_curDifficulty, CurLevel);
        }

        /// <summary>
        /// The callback runs after the main scene has loaded. When it reports success, it opens
        /// DifficultyPanel for Pipe at the current difficulty. failLevel is reported at once,
        /// without waiting for the callback.
        /// </summary>
        public void OnBackSelectLevel() {
            MyTools.BackToMainScene((com) => {
                if (com) {
                    WEntry.instance.GetManager<UIManager>().ClosePanel();
                    WEntry.instance.GetManager<UIManager>().OpenPanel<DifficultyPanel>(false,null, new object[] { EGameType.Pipe, CurDifficulty });
                }
            });
            MagicSDK.MagicSingleton<MagicSDK.MagicSdk>.Instance.failLevel(MyTools.GetSDKLevelInfo(CurDifficulty, CurLevel));
        }

        /// <summary>
        /// 进入下一关
        ///</summary>
        public void SelectNextLevelWithAnimation() {
            // Order of steps: the leave animation, then clearing the map, advancing the level and
            // building the new map, then the enter animation 0.1 seconds later.
            _uiMgr.GetPanel<PipeGamingPanel>().ShowBGLeaveAnimation().OnComplete(() => {
                _uiMgr.GetPanel<PipeGamingPanel>().SetBGEnterPos();
                _pipeCellMgr.ClearMap();

                // For example, with 20 rows for the current difficulty, level 20 becomes 21, which
                // is greater than 20, so play moves to level 1 of the next difficulty.
                CurLevel = CurLevel + 1;
                // Past the last level the sheet holds for this difficulty, the game goes to level 1
                // of the next difficulty that the sheet holds.
                if (CurLevel > diff2levelDataListDict[_curDifficulty].Count) {
                    Debug.Log("该难度没有下一关 进入下一难度");
                    CurLevel = 1;
                    // This writes the field directly, which is the same field the CurDifficulty
                    // property uses.
                    _curDifficulty = NextDifficulty(_curDifficulty);
                    // After the last difficulty that the sheet holds comes Easy again.
                    if (_curDifficulty == EDifficulty.Easy) {
                        Debug.Log("已经全部通关,没有下一关了返回第一关");
                    }

                }
                CreateWorld((int)_curDifficulty, CurLevel);
                //menu UI显示动画延后
                DOVirtual.DelayedCall(0.1f, () => {
                    _uiMgr.GetPanel<PipeGamingPanel>().ShowBGEnterAnimation();
                });
            });
        }
        private void CreateWorld(int mode, int level) {
            // GetModelLevel returns -1 when no row matches. The _curLevelInfo indexer below then
            // throws KeyNotFoundException unless the sheet has key -1.
            _curModelLevel = GetModelLevel(mode, level);
            // Row key GuideLevel marks the guide (tutorial) level; any level that resolves to it opens
            // the guide panel.
            BIsInGuideMode = _curModelLevel.Equals(MyDefine.GuideLevel);
            // The panel receives the current difficulty and the level within it, not the sheet
            // key.
            _uiMgr.GetPanel<PipeGamingPanel>().OnSelectMap(CurDifficulty, level, BIsInGuideMode);
            if (BIsInGuideMode) {
                _uiMgr.OpenPanel<PipeGuidePanel>(false, (panel) => { }, new object[0]);
            }
            else {
                // Outside guide mode, the guide panel is closed, which also covers a guide panel
                // left open from an earlier guide level.
                _uiMgr.GetPanel<PipeGuidePanel>().Close();
            }
            _pipeCellMgr.CreateMap(_curModelLevel, _curLevelInfo[_curModelLevel].mapWidth, _curLevelInfo[_curModelLevel].mapLength, _uiMgr.GetPanel<PipeGamingPanel>(), false, BIsInGuideMode);
            // Start point for the useTime that OnGameSuccess records.
            _startTime = Time.time;
        }

        /// <summary>
        /// 根据难度和关卡数 获取配置的model
        /// </summary>
        private int GetModelLevel(int mode, int level) {
            // Linear scan over every row; the first row whose mode and level both match wins.
            foreach (Pipe_levelRowData info in _curLevelInfo.Values) {
                if (info.mode == mode && info.level == level) {
                    Debug.LogError("成功进入关卡!!" + mode + "level" + level);
                    return info.key;
                }
            }

            Debug.LogError("没找到 所选关卡!!" + mode + "level" + level);
            return -1;
        }

        /// <summary>
        /// 初始化管理器
        /// </summary>
        private void InitMgr() {
            WSheetDataPool dataPool = WEntry.instance.GetLogic<WSheetDataPool>();
            // Rows are keyed by sheet key, the value that GetModelLevel returns.
            _curLevelInfo = dataPool.GetSheet<Pipe_levelSheetData>().key2RowDataDict;

            _pipeCellMgr = new PipeCellMgr(this, dataPool.GetSheet<Pipe_mapSheetData>());

            _uiMgr = WEntry.instance.GetManager<UIManager>();
            // Each Enter adds a new PipeCellMgr, and DoClean empties the list.
            _mgrList.Add(_pipeCellMgr);
            _uiMgr.GetPanel<PipeGamingPanel>().Open();
        }

        /// <summary>
        /// 场景每帧刷新触发
        /// </summary>
        public override void DoUpdate() {
            base.DoUpdate();

            foreach (ManagerBase mgr in _mgrList) {
                mgr.DoUpdate();
            }
        }

        /// <summary>
        /// 场景清理
        /// </summary>
        public override void DoClean() {
            // Resetting this lets OnGameSuccess run again in the next play.
            _bIsGameSuccess = false;

            foreach (ManagerBase mgr in _mgrList) {
                mgr.DoClean();
            }
            // The next Enter adds its own manager.
            _mgrList.Clear();
            _startTime = 0;

            base.DoClean();
        }

        /// <summary>
        /// 游戏成功
        ///</summary>
        public void OnGameSuccess() {
            // Guards against reporting the same success twice. The flag is cleared only by DoClean
            // or the setter.
            if (BIsGameSuccess)
                return;

            BIsGameSuccess = true;

            // Seconds since CreateWorld last built the map.
            float useTime = Time.time - _startTime;
            Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Pipe, CurDifficulty, _curModelLevel, useTime);

            _uiMgr.OpenPanel<BalancePanel>(false, (panel) => {
                // The exp is added when the balance panel's open callback runs, using the exp of
                // the current sheet key.
                Singleton<PlayerInfoData>.Instance.exp += (_curLevelInfo[_curModelLevel]).exp;
                Debug.LogError("gggggggggggggg" + (Singleton<PlayerInfoData>.Instance.exp));
                (panel as BalancePanel).RefreshBalanceData(CurDifficulty, CurLevel);
            }, new object[] { _curGameType });

            // The rate panel is opened only when the SDK helper asks for it, after the balance
            // panel has been requested.
            if (MagicSDKUtil.NeedToShowRateBoard()) {
                _uiMgr.OpenPanel<RatePanel>(false, (panel) => {
                    (panel as RatePanel).OpenWithCheckCtrl();
                }, new object[] { CurGameType });
            }
            MagicSDK.MagicSingleton<MagicSDK.MagicSdk>.Instance.finishLevel(MyTools.GetSDKLevelInfo(CurDifficulty, CurLevel));
        }

        /// <summary>
        /// 退一步
        ///</summary>
        public void OnBackStep() {
            _pipeCellMgr.OnBackStep(true, true);
            MagicSDK.MagicSingleton<MagicSDK.MagicSdk>.Instance.onEvent("use_back", MyTools.GetSDKLevelInfo(CurDifficulty, CurLevel));
        }

        /// <summary>
        /// tips
        ///</summary>
        public void OnTip() {
            _pipeCellMgr.OnTip();
            MagicSDK.MagicSingleton<MagicSDK.MagicSdk>.Instance.onEvent("use_hint", MyTools.GetSDKLevelInfo(CurDifficulty, CurLevel));
        }

        /// <summary>
        /// 重置关卡
        ///</summary>
        public void OnResetLevel() {
            _pipeCellMgr.OnReset();
            MagicSDK.MagicSingleton<MagicSDK.MagicSdk>.Instance.failLevel(MyTools.GetSDKLevelInfo(CurDifficulty, CurLevel));
        }

        /// <summary>
        /// 重启关卡
        ///</summary>
        public void OnRestartLevel() {

            // Restarting reloads the scene through WLoadingState with the same difficulty and
            // level, instead of resetting the map in place.
            LoadingStateArgs args = new LoadingStateArgs(WEntry.instance.GetLogic<PipeGamingSceneLoader>(),
                new object[] { WEntry.instance.GetLogic<PipeGamingScene>(), 10001, EGameType.Pipe, CurDifficulty, CurLevel },
                typeof(GamingState), null, null);


            WEntry.instance.gameMachine.Enter<WLoadingState>(args);

            MagicSDK.MagicSingleton<MagicSDK.MagicSdk>.Instance.onEvent("use_restart", MyTools.GetSDKLevelInfo(CurDifficulty, CurLevel));
        }

        /// <summary>
        /// 进入下一关
        ///</summary>
        public void OnSelectNextLevel() {

            // For example, at level 20 of a difficulty with 20 rows, the next level is level 1 of
            // the next difficulty; at level 5 it is level 6.
            EDifficulty diff = CurDifficulty;
            int level = CurLevel;

            // A difficulty's last level is the last one the sheet holds for it; after the last
            // difficulty that the sheet holds comes Easy level 1.
            if (CurLevel >= diff2levelDataListDict[CurDifficulty].Count) {
                ///如果是最后一关,则进入第一关
                diff = NextDifficulty(CurDifficulty);
                level = 1;
            }
            else {
                level = level + 1;
            }

            LoadingStateArgs args = new LoadingStateArgs(WEntry.instance.GetLogic<PipeGamingSceneLoader>(),
                new object[] { WEntry.instance.GetLogic<PipeGamingScene>(), 10001, EGameType.Pipe, diff, level },
                typeof(GamingState), null, null);


            // This scene's CurLevel and CurDifficulty stay unchanged; the new values reach the
            // next Enter through the loader.
            WEntry.instance.gameMachine.Enter<WLoadingState>(args);
        }
    }
}
