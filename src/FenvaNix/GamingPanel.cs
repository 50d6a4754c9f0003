/*
 * Provides the shared in-game HUD for the puzzle games: level and difficulty labels, the coin
 * balance, a rewarded-video button, a paid hint button, and home, menu, undo, back and plus
 * buttons. DoStart binds all widgets by node name, attaches the click handlers and subscribes to
 * the player's coin-change event; DoClean removes that subscription again. Each Open calls
 * RefreshUiState, so the video and hint buttons and the coin label match the current player data.
 * Subclasses supply the menu, undo, back and plus behavior and may extend the ad, hint, home and
 * gold handlers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaNix
{
    public abstract class GamingPanel : WPanel
    {
        #region 组件

        Text _title_text;
        Text _level_text;
        Text _coin_text;
        Text _image_video_text;
        Text _image_prompt_tips_text;
        protected Button _button_home;
        protected Button _button_menu;
        protected Button _button_ad;
        protected Button _button_backStep;
        protected Button _button_prompt;
        protected Button _button_back;
        protected Button _button_plus;
        Image _image_tips;
        Image _image_prop;
        /// <summary>
        /// Set while an ad click is being handled and cleared one second later, so any tap inside
        /// that window is ignored.
        /// </summary>
        private bool _clickBtnAdRecently;
        #endregion

        /// <summary>
        /// Concrete panels pass only their prefab name; the second base argument is the same for
        /// all of them.
        /// </summary>
        public GamingPanel(string panelPrefabName) : base(panelPrefabName, int.MinValue) { }

        public override void DoStart()
        {
            base.DoStart();

            _title_text = GetComponentInNode<Text>("Text_title");
            _level_text = GetComponentInNode<Text>("Text_level");
            _coin_text = GetComponentInNode<Text>("Text_coin");
            _image_prompt_tips_text = GetComponentInNode<Text>("Image_prompt_tips_text");
            _image_video_text = GetComponentInNode<Text>("Image_video_text");

            _button_home = GetComponentInNode<Button>("Button_home");
            _button_menu = GetComponentInNode<Button>("Button_menu");
            _button_ad = GetComponentInNode<Button>("Button_ad");
            _button_backStep = GetComponentInNode<Button>("Button_backStep");
            _button_prompt = GetComponentInNode<Button>("Button_prompt");
            _button_back = GetComponentInNode<Button>("Button_back");
            _button_plus = GetComponentInNode<Button>("Button_plus");
            _image_tips = GetComponentInNode<Image>("Image_tips");
            _image_prop = GetComponentInNode<Image>("Image_prop");

            _button_home.onClick.AddListener(OnClickButtonHome);
            _button_menu.onClick.AddListener(OnClickButtonMenu);
            _button_ad.onClick.AddListener(OnClickButtonAd);
            _button_backStep.onClick.AddListener(OnClickButtonBackStep);
            _button_prompt.onClick.AddListener(OnClickButtonPrompt);
            _button_back.onClick.AddListener(OnClickButtonBack);
            _button_plus.onClick.AddListener(OnClickButtonPlus);


            // Both handlers receive the new coin total, which keeps the hint button and the coin
            // label in step with every change.
            Singleton<PlayerInfoData>.Instance.onCoinChange += RefreshPromptBtnState;
            Singleton<PlayerInfoData>.Instance.onCoinChange += RefreshGold;
        }

        public void RefreshUiState()
        {
            RefreshVideoBtnState();
            // Reads the balance directly, because these handlers normally get it from the coin
            // event.
            RefreshPromptBtnState(Singleton<PlayerInfoData>.Instance.coin);
            RefreshGold(Singleton<PlayerInfoData>.Instance.coin);
        }

        #region Videos

        void RefreshVideoBtnState()
        {
            Debug.LogError("MagicSdk.Instance.HasVideo" + MagicSdk.Instance.HasVideo() + "  WatchVideoCount" + Singleton<PlayerInfoData>.Instance.WatchVideoCount);
            // The button is enabled only when the SDK reports a ready video and at least one watch
            // is left. A count of 0 disables it even when a video is ready.
            SetVideoState(MagicSdk.Instance.HasVideo() && Singleton<PlayerInfoData>.Instance.WatchVideoCount > 0);
            _image_video_text.text = Singleton<PlayerInfoData>.Instance.WatchVideoCount.ToString();
        }

        void SetVideoState(bool enable)
        {         
            // The tips image is shown or hidden together with the button's interactable state.
            _button_ad.interactable = enable;
            _image_tips.gameObject.SetActive(enable);
        }
        #endregion

        #region Clue

        void RefreshPromptBtnState(int curCoin)
        {
            // The comparison is at least, so a balance exactly equal to TIP_COST_COIN still
            // enables the hint.
            SetTipState(curCoin >= MyDefine.TIP_COST_COIN);
        }

        void SetTipState(bool enable)
        {
            _button_prompt.interactable = enable;
            _image_prop.gameObject.SetActive(enable);
        }

        #endregion

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);
            RefreshUiState();
        }

        protected virtual void OnClickButtonHome()
        {
            // Closes the current panel before returning to the main scene.
            WEntry.instance.GetManager<UIManager>().ClosePanel();
            MyTools.BackToMainScene();
        }

        protected abstract void OnClickButtonMenu();
        protected virtual void OnClickButtonAd()
        {
            // A second tap within one second of the previous one returns here without touching the
            // SDK or the balance.
            if (_clickBtnAdRecently)
            {
                return;
            }

            _clickBtnAdRecently = true;

            // When no video is ready, nothing is granted, but the one-second lock still starts.
            if (MagicSdk.Instance.HasVideo())
            {                
                MagicSdk.Instance.ShowVideo();
                // The count is decremented and the coins granted right after ShowVideo returns, not
                // on a completion callback, so the reward does not depend on the video being
                // finished.
                Singleton<PlayerInfoData>.Instance.WatchVideoCount--;
                Singleton<PlayerInfoData>.Instance.coin += MyDefine.WATCH_VIDEO_COIN;
                // Updates the remaining-watch label and disables the button once the count reaches
                // 0.
                RefreshVideoBtnState();
            }
            // DOTween's virtual delayed call clears the lock one second later, whatever happens
            // with the video.
            DOVirtual.DelayedCall(1, () => { _clickBtnAdRecently = false; });
        }
        protected abstract void OnClickButtonBackStep();
        protected virtual void OnClickButtonPrompt()
        {
            // Only plays a sound. Subclasses that override this method do the hint and the
            // charging themselves and call it last.
            WEntry.instance.GetManager<WAudioManager>().Play(10010);
        }
        protected abstract void OnClickButtonBack();
        protected abstract void OnClickButtonPlus();

        /// <summary>
        /// Writes mode to the title label and the level number to the level label; called with no
        /// arguments, it shows Easy and 1.
        /// </summary>
        public virtual void UpdateEDifficulty(string mode = "Easy", int level = 1)
        {
            _title_text.text = mode;
            _level_text.text = level.ToString();
        }

        protected virtual void RefreshGold(int curGold)
        {
            _coin_text.text = curGold.ToString();
        }

        public override void DoClean()
        {
            // Pairs with the subscriptions in DoStart, so a cleaned panel no longer receives coin
            // events from the singleton.
            Singleton<PlayerInfoData>.Instance.onCoinChange -= RefreshPromptBtnState;
            Singleton<PlayerInfoData>.Instance.onCoinChange -= RefreshGold;
            base.DoClean();
        }

        public override void UpdateLanguage( SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            _image_video_text.text = Singleton<PlayerInfoData>.Instance.WatchVideoCount.ToString();
            // Shows the fixed hint price.
            _image_prompt_tips_text.text = MyDefine.TIP_COST_COIN.ToString();
        }
    }
}
