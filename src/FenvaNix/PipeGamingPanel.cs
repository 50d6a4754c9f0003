/*
 * Play-screen HUD for the pipe game: it sizes the board's grid cells, slides the board in and out,
 * and turns the inherited menu, hint, undo and back buttons into calls on PipeGamingScene. DoStart
 * captures the board rectangle, its GridLayoutGroup and its size, and fetches the scene logic; the
 * later methods rely on those fields. During the pipe tutorial OnSelectMap disables undo, hint and
 * menu, and DoClean turns all three back on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaNix
{
    public class PipeGamingPanel : GamingPanel
    {
        PipeGamingScene _curScene;

        RectTransform _BG;
        public RectTransform BG
        {
            get
            {
                return _BG;
            }

            set
            {
                _BG = value;
            }
        }

        GridLayoutGroup _gridLayoutGroup;

        /// <summary>
        /// The board size is captured once in DoStart, so a later resize of BG is not seen by
        /// InitItemContent.
        /// </summary>
        float _contentWidth;
        float _contentHeight;

        /// <summary>
        /// Horizontal slide distance in local units: the board leaves to -800 and enters from +800,
        /// each over one second.
        /// </summary>
        private const int _bgMovDis = 800;

        public PipeGamingPanel() : base("pipe_gaming_panel")
        {
        }

        public override void DoStart()
        {
            base.DoStart();
            BG = this.GetComponentInNode<RectTransform>("BG");

            _gridLayoutGroup = BG.GetComponent<GridLayoutGroup>();

            _contentWidth = BG.sizeDelta.x;
            _contentHeight = BG.sizeDelta.y;

            _curScene = WEntry.instance.GetManager<SceneManager>().GetLogic<PipeGamingScene>();
        }

        public Tween ShowBGLeaveAnimation()
        {
            // Returns the tween so a caller can chain on its completion; the enter animation
            // returns nothing.
            return BG.DOLocalMoveX(-_bgMovDis, 1f);
        }

        public void SetBGEnterPos()
        {
            BG.localPosition = new Vector2(_bgMovDis, 0f);
        }

        public void ShowBGEnterAnimation()
        {
            BG.DOLocalMoveX(0f, 1f);
        }

        public Vector2 InitItemContent(int countX, int countY)
        {
            // Splits the stored board size evenly: an 800 by 600 board with 4 by 3 cells gives 200
            // by 200 cells. Both counts must be above zero.
            _gridLayoutGroup.cellSize = new Vector2(_contentWidth / countX, _contentHeight / countY);
            return _gridLayoutGroup.cellSize;
        }

        public override void UpdateLanguage(SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
        }

        public void OnSelectMap(EDifficulty mode, int level, bool bIsPipeGuide)
        {
            // In guide mode the hint button is disabled too, but outside it only menu and undo are
            // set directly, and RefreshUiState runs afterwards.
            if (bIsPipeGuide)
            {
                _button_backStep.interactable = false;
                _button_prompt.interactable = false;
                _button_menu.interactable = false;
            }
            else
            {
                _button_menu.interactable = true;
                _button_backStep.interactable = true;
                RefreshUiState();
            }

            UpdateEDifficulty(mode.ToString(), level);
        }

        public override void DoClean()
        {
            _button_backStep.interactable = true;
            _button_prompt.interactable = true;
            _button_menu.interactable = true;
            base.DoClean();
        }

        protected override void OnClickButtonMenu()
        {
            // The option panel receives the scene's current game type as its argument.
            WEntry.instance.GetManager<UIManager>().OpenPanel<OptionPanel>(false, null, _curScene.CurGameType);
        }

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);

            if (_curScene != null)
            {
                RefreshUiState();
            }

        }

        protected override void OnClickButtonBackStep()
        {
            _curScene.OnBackStep();
        }

        protected override void OnClickButtonPrompt()
        {
            // A hint costs TIP_COST_COIN. It is refused when the player cannot pay or the level is
            // already solved, and the coins are taken before OnTip runs.
            if (Singleton<PlayerInfoData>.Instance.coin < MyDefine.TIP_COST_COIN || _curScene.BIsGameSuccess)
            {
                return;
            }
            base.OnClickButtonPrompt();
            Singleton<PlayerInfoData>.Instance.coin -= MyDefine.TIP_COST_COIN;
            _curScene.OnTip();
        }

        protected override void OnClickButtonBack()
        {
            WEntry.instance.GetManager<UIManager>().ClosePanel(null);
            // The panel is closed before the scene moves back to level selection.
            _curScene.OnBackSelectLevel();
        }

        protected override void OnClickButtonPlus()
        {
        }
    }
}
