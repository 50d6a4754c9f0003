/*
 * One level card inside a difficulty group. SetData looks up the player's records for the
 * previous, current and next level keys to decide whether the card is locked, open, or the next
 * playable level marked NEW, and stores the result in _canPlay. UpdateLanguage prints the level
 * number according to the row type. OnClick ignores locked cards; otherwise it closes the UI
 * panels and enters the loading state for the Line or Pipe scene with the chosen level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaNix {
    public class LevelComponent : WPoolUIComponent {

        private Button _top_btn;
        private Image _open_bg_image;
        private Image _close_bg_image;
        private Text _index_text_open;
        private Text _index_text_close;
        private Image _widget_image;
        private Text _widget_text;

        private EGameType _eGameType;
        private EDifficulty _eDiff;
        /// <summary>
        /// Base row type; UpdateLanguage and OnClick cast it to LineLevelRowData or
        /// Pipe_levelRowData.
        /// </summary>
        private WRowData _levelRowData;
        private bool _canPlay;

        public LevelComponent(string componentName, Transform parent) : base(componentName, parent) {
            _top_btn = gameObject.GetComponent<Button>();
            _top_btn.onClick.AddListener(OnClick);

            _open_bg_image = GetComponentInNode<Image>("Image_bg_open");
            _close_bg_image = GetComponentInNode<Image>("Image_bg_close");
            _index_text_open = GetComponentInNode<Text>("Text_lable_open");
            _index_text_close = GetComponentInNode<Text>("Text_lable_close");

            _widget_image = GetComponentInNode<Image>("Image_widget");
            _widget_text = _widget_image.transform.Find("Text").GetComponent<Text>();
            // The badge text is fixed; SetData only toggles whether the badge is visible.
            _widget_text.text = "NEW";
        }

        public override void DoDestroy() {
            _top_btn.onClick.RemoveListener(OnClick);
            base.DoDestroy();
        }
        
        public void SetData(EGameType eGameType, EDifficulty eDiff, WRowData levelData) {
            _eGameType = eGameType;
            _eDiff = eDiff;
            _levelRowData = levelData;

            // Records are looked up by neighbouring keys, so the frontier test only works when
            // level keys within a difficulty are consecutive.
            LevelInfoData lastLevelInfoData = Singleton<PlayerInfoData>.Instance.GetLevelInfo(_eGameType, _eDiff, _levelRowData.key - 1);
            LevelInfoData currentLevelInfoData = Singleton<PlayerInfoData>.Instance.GetLevelInfo(_eGameType, _eDiff, _levelRowData.key);
            LevelInfoData nextLevelInfoData = Singleton<PlayerInfoData>.Instance.GetLevelInfo(_eGameType, _eDiff, _levelRowData.key + 1);

            // Example: key 6, with key 5 passed at least once and no records for 6 or 7, is the
            // frontier and becomes playable; if key 7 has any record, key 6 is not marked here
            // even if it is unpassed.
            bool isCanBePlay = 
                // 上一关解锁了, 但是当前关没有数据, 分界点
                lastLevelInfoData != null &&
                    lastLevelInfoData.passTimes != 0 &&
                    (currentLevelInfoData == null || currentLevelInfoData.passTimes == 0) &&
                    nextLevelInfoData == null;

            // 是某一个游戏的某一个难度的第一关且没通关
            switch (_eGameType) {
                case EGameType.Line:
                    // && binds tighter than ||, so this reads as frontier OR (first level AND no
                    // record for it).
                    isCanBePlay = isCanBePlay || LineGamingScene.IsFirstLevel(eDiff, levelData.key) && currentLevelInfoData == null;
                    break;
                case EGameType.Pipe:
                    isCanBePlay = isCanBePlay || PipeGamingScene.IsFirstLevel(eDiff, levelData.key) && currentLevelInfoData == null;
                    break;
                default:
                    Debug.LogError(_eGameType + " 缺少识别是否是某个难度的第一关逻辑!");
                    // An unknown game type is never playable through this path, even if the
                    // frontier test passed.
                    isCanBePlay = false;
                    break;
            }

            // A card with any record, passed or not, shows the open look; only cards that have no
            // record and are not playable show the closed look.
            _open_bg_image.gameObject.SetActive(currentLevelInfoData != null || isCanBePlay);
            _close_bg_image.gameObject.SetActive(currentLevelInfoData == null && !isCanBePlay);
            _index_text_open.gameObject.SetActive(currentLevelInfoData != null || isCanBePlay);
            _index_text_close.gameObject.SetActive(currentLevelInfoData == null && !isCanBePlay);
            _widget_image.gameObject.SetActive(isCanBePlay);

            // The same rule gates OnClick.
            _canPlay = (currentLevelInfoData != null) || isCanBePlay;

            UpdateLanguage(ClientConfig.LANGUAGE);
        }

        public override void UpdateLanguage(SystemLanguage currentLanguage) {
            base.UpdateLanguage(currentLanguage);
            // Calls made before SetData leave both labels untouched, because no row is set yet.
            if (_levelRowData != null) {
                if (_levelRowData is LineLevelRowData) {
                    LineLevelRowData rowData = _levelRowData as LineLevelRowData;
                    // Line cards show the row's index and Pipe cards its level field, so the
                    // number shown need not equal the key.
                    _index_text_open.text = _index_text_close.text = rowData.index.ToString();
                } else if (_levelRowData is Pipe_levelRowData) {
                    Pipe_levelRowData rowData = _levelRowData as Pipe_levelRowData;
                    _index_text_open.text = _index_text_close.text = rowData.level.ToString();
                } else {
                    _index_text_open.text = _index_text_close.text = "null";
                }
            }
        }

        private void OnClick() {
            if (!_canPlay) {
                return;
            }

            Debug.Log("进入 " + _eGameType + " 游戏的 " + _eDiff + " 难度的 " + _levelRowData.key + " 关");
            ((WUIManager)WEntry.instance.GetManager<UIManager>()).ClosePanel((Type[])null, true);

            LoadingStateArgs args;
            switch (_eGameType) {
                case EGameType.Line:
                    // Line passes the scene, 10001 and the level key to the loader, and when the
                    // callback receives true it creates the pass for that key.
                    args = new LoadingStateArgs(
                        WEntry.instance.GetLogic<LineGamingSceneLoader>(), new object[] { WEntry.instance.GetLogic<LineGamingScene>(), 10001, _levelRowData.key }, typeof(GamingState),
                        null,
                        (bool obj) => {
                            if (obj) {
                                WEntry.instance.GetLogic<LineGamingScene>().CreatePass(_levelRowData.key);
                            }
                        });
                    
                    WEntry.instance.gameMachine.Enter<WLoadingState>(args);
                    break;
                case EGameType.Pipe:
                    // Pipe passes the game type, the difficulty and the row's level field instead
                    // of the key, and has no completion callback.
                    args = new LoadingStateArgs(
                        WEntry.instance.GetLogic<PipeGamingSceneLoader>(), new object[] {WEntry.instance.GetLogic<PipeGamingScene>(), 10001, EGameType.Pipe, _eDiff, ((Pipe_levelRowData)_levelRowData).level }, typeof(GamingState), null, null);
                    
                    WEntry.instance.gameMachine.Enter<WLoadingState>(args);
                    break;
            }
        }
    }
}
