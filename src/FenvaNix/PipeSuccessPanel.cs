/*
 * Level-complete dialog of the pipe game. The scene logic is fetched in the constructor and the
 * buttons and texts in DoStart. Of the buttons, only Next gets a handler here, which asks
 * PipeGamingScene to move to the next level with its animation. UpdateLanguage sets only the
 * title.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenvaNix
{
    public class PipeSuccessPanel : WPanel
    {
        PipeGamingScene _curScene;
        Button _buttonHome;
        Button _buttonShare;
        Button _buttonNext;
        Button _buttonHide;

        Text _buttonHomeText;
        Text _buttonShareText;
        Text _buttonNextText; // no use
        Text _buttonHideText;

        Text _titleText;

        List<PipeItem> _guidePipeList = new List<PipeItem>();

        public PipeSuccessPanel() : base("pipe_success_panel")
        {
            // The scene logic is looked up at construction, so PipeGamingScene must already be
            // registered when this panel is created.
            _curScene = WEntry.instance.GetManager<SceneManager>().GetLogic<PipeGamingScene>();
        }

        public override void DoStart()
        {
            base.DoStart();
            _buttonHome = this.GetComponentInNode<Button>("ButtonHome");
            _buttonShare = this.GetComponentInNode<Button>("ButtonShare");
            _buttonNext = this.GetComponentInNode<Button>("ButtonNext");
            _buttonHide = this.GetComponentInNode<Button>("ButtonHide");

            _buttonHomeText = this.GetComponentInNode<Text>("ButtonHomeText");
            _buttonShareText = this.GetComponentInNode<Text>("ButtonShareText");
            _buttonNextText = this.GetComponentInNode<Text>("ButtonNextText");
            _buttonHideText = this.GetComponentInNode<Text>("ButtonHideText");

            _titleText = this.GetComponentInNode<Text>("TitleText");

            _buttonNext.onClick.AddListener(() =>
            {
                _curScene.SelectNextLevelWithAnimation();
            });
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
        }

        public override void Close(bool direct = false)
        {
            base.Close(direct);
        }

        public override void UpdateLanguage(SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            _titleText.text = "Supreme!";
        }
    }
}
