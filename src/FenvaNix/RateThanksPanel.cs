/*
 * Thank-you dialog shown after rating. It shows the logo of the game type it was opened for, fixed
 * texts, and an OK button whose only action is to close the dialog.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenvaNix
{
    public class RateThanksPanel : PuzzledPanel
    {
        #region 组件
        Image _game_name_image;

        Button _button_ok;

        Text _text_fun;
        Text _text_title;

        Text _button_ok_text;
        #endregion

        public RateThanksPanel() : base("rate_thanks_panel")
        {
        }

        public override void DoStart()
        {
            base.DoStart();
            _game_name_image = this.GetComponentInNode<Image>("Img_title");
            _button_ok = this.GetComponentInNode<Button>("Button_ok");
            _text_fun = this.GetComponentInNode<Text>("Text_fun");
            _text_title = this.GetComponentInNode<Text>("Text_title");
            _button_ok_text = this.GetComponentInNode<Text>("Button_ok_text");

            _button_ok.onClick.AddListener(() =>
            {
                Close();
            });
        }

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);
            // Uses the same atlas sprites as RatePanel. Any other game type keeps the previous
            // logo.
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
            // These strings are fixed English and are rewritten on every language update;
            // currentLanguage is only passed on to the base class.
            _text_title.text = "Thanks!";
            _text_fun.text = "Thanks for your support!";
            _button_ok_text.text = "OK!";
        }
    }

}
