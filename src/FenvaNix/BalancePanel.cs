/*
 * Shows the level-clear screen. After a level ends, RefreshBalanceData fills in the player's
 * level, the experience bar, the map level and the difficulty, and Open swaps the title logo to
 * match the inherited game type. DoStart must run before either of them, because it looks up every
 * widget by node name and wires the close and next buttons. The next button asks the current game
 * scene to start the following level, with a different call for each game type, and then closes
 * the panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaNix
{
    public class BalancePanel : PuzzledPanel
    {
        #region 组件

        Button _button_close;
        Button _button_next;
        Text _level_star_text;
        Text _text_difficulty;
        Text _text_level;
        Text _text_title;
        Text _button_next_text;
        Slider _img_bar_slider;
        Image _game_name_image;
        List<Button> _button_Star_btn_List = new List<Button>();
        List<Image> _button_Star_content_List = new List<Image>();
        #endregion

        public BalancePanel() : base("balance_panel", true, int.MinValue)
        {

        }

        public override void DoStart()
        {
            base.DoStart();
            _level_star_text = GetComponentInNode<Text>("level_star_text");
            _text_difficulty = GetComponentInNode<Text>("Text_diffculty");
            _text_level = GetComponentInNode<Text>("Text_level");
            _text_title = GetComponentInNode<Text>("Text_title");
            _button_next_text = GetComponentInNode<Text>("Button_next_text");
            _button_close = GetComponentInNode<Button>("Button_close");
            _button_next = GetComponentInNode<Button>("Button_next");
            _img_bar_slider = GetComponentInNode<Slider>("Img_bar_slider");
            _game_name_image = GetComponentInNode<Image>("Img_title");

            // The close button only closes the panel and does not advance the level; only the next
            // button does that.
            _button_close.onClick.AddListener(() =>
            {
                Close(false);
            });
            _button_next.onClick.AddListener(OnClickNextBtn);
        }

        public void RefreshBalanceData(EDifficulty curDifficulty,int curMapLevel)
        {
            // The bar shows progress toward the next player level: current experience divided by
            // the reqExp of the row for level + 1. For example, 30 exp against a reqExp of 120
            // gives 0.25.
            int level = Singleton<PlayerInfoData>.Instance.level;
            _level_star_text.text = level.ToString();
            // Produces text such as Level-7 for map level 7.
            _text_level.text = "Level-" + curMapLevel.ToString();
            _text_difficulty.text = curDifficulty.ToString();
            PlayerLevelRowData levelRowData = MyTools.GetLevelRowData(level + 1);
            _img_bar_slider.value = (float)(Singleton<PlayerInfoData>.Instance.exp) / levelRowData.reqExp;
        }

        public void OnClickNextBtn()
        {
           // Game types other than Line and Pipe, such as Tangram, match no case here and only
           // close the panel.
           switch (eGameType)
            {
                case EGameType.Line:
                    LineGamingScene lineGamingScene = WEntry.instance.GetManager<SceneManager>().currentScene as LineGamingScene;
                    // Skipped when the current scene is not a LineGamingScene. The next level
                    // comes from the current row's key plus one, so key 12 leads to 13.
                    if (lineGamingScene != null)
                    {
                        lineGamingScene.CreatePass(lineGamingScene.currentLevelRowData.key + 1);
                    }
                    break;
                case EGameType.Pipe:
                    // This is a direct cast, unlike the Line branch, so a current scene of another
                    // type throws InvalidCastException here instead of being skipped.
                    PipeGamingScene pipeGamingScene = (PipeGamingScene)WEntry.instance.GetManager<SceneManager>().currentScene;
                    pipeGamingScene.OnSelectNextLevel();
                    break;
            }
            // Runs after the switch, so the panel closes whichever branch was taken.
            Close(false);
        }

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);
            // Game types with no case leave whatever sprite the image already held.
            switch (eGameType)
            {
                case EGameType.Line:
                    _game_name_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "lines_logo");
                    break;
                case EGameType.Pipe:
                    _game_name_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "pipes_logo");
                    break;
                case EGameType.Tangram:
                    _game_name_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.widgets, "tangram_logo");
                    break;
            }
        }

        public override void UpdateLanguage( SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            // Both labels are fixed English text; the language argument is only passed on to the
            // base call.
            _text_title.text = "Level Clear";
            _button_next_text.text = "Next";
        }
    }
}
