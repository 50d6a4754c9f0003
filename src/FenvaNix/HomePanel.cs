/*
 * Drives the game's home screen: the player's level and experience bar, the coin balance, an
 * optional gift list, the current game's logo and icon, and completion counts across all of its
 * difficulties. DoStart binds the widgets and subscribes to player-data events for coins, level,
 * experience and level records, so those parts redraw as the data changes. Open picks sprites for
 * the inherited game type and recomputes everything, and UpdateLanguage refreshes the text. The
 * play button closes the current panel and opens the difficulty picker for the same game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenvaNix
{
    public class HomePanel : PuzzledPanel
    {
        #region 组件

        Text _lv_text;
        Slider _exp_slider;
        Image _user_image;
        Text _user_name_text;
        Text _coin_text;
        Button _plus_button;
        VerticalLayoutGroup _gifts_group;

        Image _game_name_image;
        Image _game_icon_image;
        Text _pass_level_text;
        Text _pass_diff_text;

        Button _ad_button;
        Button _play_button;
        Text _play_text;
        Button _more_game_button;
        Text _more_game_text;

        #endregion
        List<GiftComponentInHome> _giftComponentList = new List<GiftComponentInHome>();
        public HomePanel() : base("home_panel", true, int.MinValue)
        {

        }

        public override List<string> ParsePreLoadComponents(params object[] args)
        {
            List<string> list = base.ParsePreLoadComponents(args);
            // Adds the gift component asset to the base preload list, so it is loaded together
            // with the panel.
            list.Add(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath("gift_component", UIAssetType.Component));
            return list;
        }

        #region 基本接口

        public override void DoStart()
        {
            base.DoStart();

            _lv_text = GetComponentInNode<Text>("Text_lv");
            _exp_slider = GetComponentInNode<Slider>("Slider_exp");
            _user_image = GetComponentInNode<Image>("Image_user_icon");
            _user_name_text = GetComponentInNode<Text>("Text_user_name");
            _coin_text = GetComponentInNode<Text>("Text_coin");
            _plus_button = GetComponentInNode<Button>("Button_plus");
            _gifts_group = GetComponentInNode<VerticalLayoutGroup>("Group_gifts");


            _game_name_image = GetComponentInNode<Image>("Image_game_name");
            _game_icon_image = GetComponentInNode<Image>("Image_game_icon");
            _pass_level_text = GetComponentInNode<Text>("Text_pass_level");
            _pass_diff_text = GetComponentInNode<Text>("Text_pass_diff");

            _ad_button = GetComponentInNode<Button>("Button_ad");
            _play_button = GetComponentInNode<Button>("Button_play");
            _play_text = GetComponentInNode<Text>("Text_play");
            _more_game_button = GetComponentInNode<Button>("Button_more_game");
            _more_game_text = GetComponentInNode<Text>("Text_more_game");

            // Only the play button gets a listener here. The ad, plus and more-game buttons are
            // bound but have no handler in this class.
            WEventTriggerListener.Get(_play_button.gameObject).onClick += OnClickBtn;

            // The handlers are removed again in DoClean, before the scene change destroys this
            // instance; the next DoStart adds them anew.
            Singleton<PlayerInfoData>.Instance.onCoinChange += OnCoinChange;

            // Level and experience changes share one handler, which ignores the value it is passed
            // and rereads the player data.
            Singleton<PlayerInfoData>.Instance.onLevelChange += OnPlayerLevelChange;
            Singleton<PlayerInfoData>.Instance.onExpChange += OnPlayerLevelChange;
            Singleton<PlayerInfoData>.Instance.onLevelInfoChange += OnLevelInfoChange;
        }

        public override void DoClean()
        {
            Singleton<PlayerInfoData>.Instance.onCoinChange -= OnCoinChange;
            Singleton<PlayerInfoData>.Instance.onLevelChange -= OnPlayerLevelChange;
            Singleton<PlayerInfoData>.Instance.onExpChange -= OnPlayerLevelChange;
            Singleton<PlayerInfoData>.Instance.onLevelInfoChange -= OnLevelInfoChange;
            base.DoClean();
        }

        void OnCoinChange(int value) { _coin_text.text = value.ToString(); }

        void OnPlayerLevelChange(int value) { UpdatePlayerLevelInfo(); }

        /// <summary>
        /// The event arguments are ignored; the counts are always recomputed from the stored
        /// records.
        /// </summary>
        void OnLevelInfoChange(EGameType arg1, EDifficulty arg2, int arg3, float arg4) { UpdateGameLevelInfo(); }

       
        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);
            // Game types with no case keep the previous sprites.
            switch (eGameType)
            {
                case EGameType.Line:
                    _game_name_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "lines_logo");
                    _game_icon_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "lines_icon_128");
                    break;
                case EGameType.Pipe:
                    _game_name_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "pipes_logo");
                    _game_icon_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "pipes_icon_128");
                    break;
                case EGameType.Tangram:
                    _game_name_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "tangram_logo");
                    _game_icon_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "tangram_icon_128");
                    break;
            }

            // The gift group is hidden while it has no child entries.
            _gifts_group.gameObject.SetActive(_gifts_group.transform.childCount != 0);
            UpdatePlayerLevelInfo();
       
                UpdateGameLevelInfo();
        }

        #endregion

        public override void UpdateLanguage( SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            // The user name label is cleared rather than filled.
            _user_name_text.text = string.Empty;
            _coin_text.text = Singleton<PlayerInfoData>.Instance.coin.ToString();
            _play_text.text = "Play";
            _more_game_text.text = "More Game";
            UpdatePlayerLevelInfo();
            UpdateGameLevelInfo();
        }
        public void UpdatePlayerLevelInfo()
        {
            int level = Singleton<PlayerInfoData>.Instance.level;
            _lv_text.text = level.ToString();
            PlayerLevelRowData levelRowData = MyTools.GetLevelRowData(level + 1);
            // For example, 45 exp toward a next-level reqExp of 90 sets the slider to 0.5.
            _exp_slider.value = (float)(Singleton<PlayerInfoData>.Instance.exp) / levelRowData.reqExp;
        }

        /// <summary>
        /// Counts the player's completed levels against the total for the current game, and counts
        /// the difficulties completed in full.
        /// </summary>
        public void UpdateGameLevelInfo()
        {
            //所有难度关卡总数
            int totalCount = 0;
            List<EDifficulty> difficultyKeyList = new List<EDifficulty>();
            Dictionary<EDifficulty, int> difficultyLevelCount = new Dictionary<EDifficulty, int>();
            switch (eGameType)
            {
                case EGameType.Line:
                    // The per-difficulty level lists are static members of each scene class, so
                    // these totals do not need a loaded scene.
                    foreach (var keyValue in LineGamingScene.diff2levelDataListDict)
                    {
                        difficultyKeyList.Add(keyValue.Key);
                        difficultyLevelCount[keyValue.Key] = keyValue.Value.Count;
                        totalCount += keyValue.Value.Count;
                    }
                    break;
                case EGameType.Pipe:
                    foreach (var keyValue in PipeGamingScene.diff2levelDataListDict)
                    {
                        difficultyKeyList.Add(keyValue.Key);
                        difficultyLevelCount[keyValue.Key] = keyValue.Value.Count;
                        totalCount += keyValue.Value.Count;
                    }
                    break;
                // Other game types leave the key list empty, so both labels read 0/0.
                default:
                    Debug.LogError("缺少 " + eGameType.ToString() + " 游戏的关卡总数计算逻辑！");
                    break;
            }
            //已经完成的关卡
            int finishedLevelCount = 0;
            //完整完成的难度
            int finishedDifficultyCount = 0;
            List<LevelInfoData> levelInfoDataList;
            foreach (var difficultyKey in difficultyKeyList)
            {
                levelInfoDataList = Singleton<PlayerInfoData>.Instance.GetLevelInfoList(eGameType, difficultyKey);
                finishedLevelCount += levelInfoDataList.Count;
                // A difficulty counts as finished only when its number of stored records equals
                // its level count exactly. With Easy at 10 of 10 and Hard at 5 of 20, the labels
                // read 15/30 and 1/2.
                if (levelInfoDataList.Count == difficultyLevelCount[difficultyKey])
                {
                    finishedDifficultyCount++;
                }
            }
            _pass_level_text.text = finishedLevelCount + "/" + totalCount;
            _pass_diff_text.text = finishedDifficultyCount + "/" + difficultyKeyList.Count;
        }

        #region 点击逻辑

        void OnClickBtn(GameObject gb)
        {
            if (gb == _play_button.gameObject)
            {
                // Closes the current panel first; the callback given to OpenPanel then closes this
                // home panel.
                WEntry.instance.GetManager<UIManager>().ClosePanel();
                WEntry.instance.GetManager<UIManager>().OpenPanel<DifficultyPanel>(false, (panel) =>
                {
                    this.Close(false);
                }, eGameType);
            }
        }

        #endregion
    }
}
