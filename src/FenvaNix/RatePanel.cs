/*
 * Asks the player to rate the game and records that they answered. DoStart wires five star
 * buttons, a rate button, a no-thanks button and an idea button. A star or the rate button goes
 * through OnRate, which opens the store rating only for a high enough score, closes this panel and
 * opens RateThanksPanel for the same game type. OpenWithCheckCtrl chooses which of two layouts is
 * visible from SDK values, and Open swaps the logo to match eGameType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenvaNix
{
    public class RatePanel : PuzzledPanel
    {
        #region 组件
        RectTransform _rate_Type_1;
        RectTransform _rate_Type_2;

        Button _button_thanks;
        Button _button_rate;
        Button _button_idea;

        Image _game_name_image;

        Text _button_thanks_text;
        Text _button_rate_text;
        Text _button_idea_text;

        Text _text_title;
        Text _text_fun;

        const int STAR_NUM = 5;
        const int STAR_RATE = 4;

        List<Button> _button_Star_btn_List = new List<Button>();
        List<Image> _button_Star_content_List = new List<Image>();
        #endregion

        public RatePanel() : base("rate_panel")
        {
        }

        public override void DoStart()
        {
            base.DoStart();
            _rate_Type_1 = this.GetComponentInNode<RectTransform>("Rate_Type_1");
            _rate_Type_2 = this.GetComponentInNode<RectTransform>("Rate_Type_2");
            _button_thanks = this.GetComponentInNode<Button>("Button_thanks");
            _button_rate = this.GetComponentInNode<Button>("Button_rate");
            _button_idea = this.GetComponentInNode<Button>("Button_idea");
            _button_thanks_text = this.GetComponentInNode<Text>("Button_thanks_text");
            _button_rate_text = this.GetComponentInNode<Text>("Button_rate_text");
            _button_idea_text = this.GetComponentInNode<Text>("Button_idea_text");
            _text_title = this.GetComponentInNode<Text>("Text_title");
            _text_fun = this.GetComponentInNode<Text>("Text_fun");
            _game_name_image = this.GetComponentInNode<Image>("Img_title");

            for (int i = 0; i < STAR_NUM; i++)
            {
                _button_Star_btn_List.Add(this.GetComponentInNode<Button>("Star_btn_" + i));
                _button_Star_content_List.Add(this.GetComponentInNode<Image>("Star_content_" + i)); // 注册点击事件
                int index = i; // 解决闭包问题
                _button_Star_btn_List[i].onClick.AddListener(() =>
                {
                    // Any star click marks the player as having rated, whether or not the store
                    // rating is then opened.
                    Singleton<PlayerInfoData>.Instance.HasRated = true;
                    // 点击前 5 元素 对应 1-5 个星
                    bool isReal = index >= STAR_RATE - 1;
                    // With STAR_RATE at 4 the test is index >= 3: buttons 3 and 4 (four and five
                    // stars) call RateUs, while buttons 0 to 2 only close the panel and show the
                    // thanks panel.
                    OnRate(isReal);
                });
            }

            _button_thanks.onClick.AddListener(() =>
            {
                Close();
            });
            _button_rate.onClick.AddListener(() =>
            {
                OnRate(true);
            });
            // The idea button calls SendEmail.SendEmailToUS directly and leaves this panel open.
            _button_idea.onClick.AddListener(SendEmail.SendEmailToUS);
        }

        public void OpenWithCheckCtrl()
        {
            // When the SDK check flag is set, layout 2 is forced. Otherwise the stored rate state
            // picks layout 1 only for the value 1, and any other value gives layout 2.
            bool bIsCheckPkg = MagicSingleton<MagicSdk>.Instance.GetCheckCtrl();
            if (bIsCheckPkg)
            {
                _rate_Type_1.gameObject.SetActive(false);
                _rate_Type_2.gameObject.SetActive(true);
            }
            else
            {
                int iOldShowType = MagicSDKUtil.GetCurrentRateState(); // 1 旧 2 新
                _rate_Type_1.gameObject.SetActive(iOldShowType == 1);
                _rate_Type_2.gameObject.SetActive(iOldShowType != 1);
            }
        }

        private void OnRate(bool isRealRate)
        {
            // The panel closes after RateUs and before the thanks panel opens, and the thanks
            // panel receives this panel's game type.
            if (isRealRate)
            {
                MagicSDKUtil.RateUs();
            }
            Close();
            WEntry.instance.GetManager<UIManager>().OpenPanel<RateThanksPanel>(false, null, eGameType);
        }

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);
            // Game types not listed here keep whatever logo sprite was set before.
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

        public override void UpdateLanguage(SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            _button_thanks_text.text = "No,thanks";
            _button_rate_text.text = "Rate us";
            _button_idea_text.text = "I have an idear";
            _text_title.text = "Having Fun?";
            _text_fun.text = "If it's fun,please rate us.";
        }

        public override void Close(bool direct = false)
        {
            base.Close(direct);
        }
    }

}
