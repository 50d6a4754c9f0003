using System;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaNix
{
    /// <summary>
    /// The game's UI manager: every panel of the game is one of its logics.
    /// </summary>
    public class UIManager : WUIManager
    {
        public override void Initialize()
        {
            base.Initialize();
            AddLogic<MainPanel>();
            AddLogic<HomePanel>();
            AddLogic<MedalPanel>();
            AddLogic<SettingPanel>();
            AddLogic<DifficultyPanel>();
            AddLogic<BalancePanel>();
            AddLogic<OptionPanel>();
            AddLogic<RatePanel>();
            AddLogic<RateThanksPanel>();
            AddLogic<PipeGamingPanel>();
            AddLogic<PipeGuidePanel>();
            AddLogic<PipeSuccessPanel>();
            AddLogic<LineGamingPanel>();
            AddLogic<LineGuidePanel>();
            AddLogic<FloatMsgPanel>();
            AddLogic<ColorFillMainPanel>();
        }

        /// <summary>
        /// Closes the open panels of the given types, or every open panel when none are given.
        /// </summary>
        public void ClosePanel(Type[] panelTypes = null)
        {
            ClosePanel(panelTypes, false);
        }

        /// <summary>
        /// True when the pointer is over a raycast target of an open panel.
        /// </summary>
        public bool IsTouchOrMouseOnUI()
        {
            Vector3 point = Input.mousePosition - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            foreach (WPanel panel in panels)
            {
                if (!panel.isOpened)
                {
                    continue;
                }
                foreach (Graphic graphic in panel.gameobject.GetComponentsInChildren<Graphic>())
                {
                    RectTransform rect = graphic.rectTransform;
                    if (graphic.raycastTarget
                        && Mathf.Abs(point.x - rect.position.x) <= rect.sizeDelta.x / 2
                        && Mathf.Abs(point.y - rect.position.y) <= rect.sizeDelta.y / 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A panel of the puzzle menus: Open's first argument is the game type it shows.
    /// </summary>
    public class PuzzledPanel : WPanel
    {
        protected EGameType eGameType;

        protected bool _fullScreen;

        public PuzzledPanel(string prefabName) : this(prefabName, false, 0)
        {
        }

        public PuzzledPanel(string prefabName, bool fullScreen, int depth) : base(prefabName, depth)
        {
            _fullScreen = fullScreen;
        }

        public override void Open(bool direct = false, params object[] args)
        {
            if (args != null && args.Length > 0 && args[0] is EGameType)
            {
                eGameType = (EGameType)args[0];
            }
            base.Open(direct, args);
        }
    }

    /// <summary>
    /// The settings tab: sound on or off, through the audio manager's music and effect volumes.
    /// </summary>
    public class SettingPanel : PuzzledPanel
    {
        Text _title_text;
        Toggle _sound_tog;
        Text _sound_text;

        public SettingPanel() : base("setting_panel")
        {
        }

        public override void DoStart()
        {
            base.DoStart();
            _title_text = GetComponentInNode<Text>("Text_title");
            _sound_tog = GetComponentInNode<Toggle>("Toggle_sound");
            _sound_text = _sound_tog.transform.Find("Text_lable").GetComponent<Text>();
            _sound_tog.onValueChanged.AddListener(OnSoundChange);
        }

        public override void UpdateLanguage(SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            _title_text.text = "Settings";
        }

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);
            _sound_tog.isOn = WEntry.instance.GetManager<WAudioManager>().music_volume > 0.01f;
            OnSoundChange(_sound_tog.isOn);
        }

        void OnSoundChange(bool isOn)
        {
            WEntry.instance.GetManager<WAudioManager>().music_volume = isOn ? 1f : 0f;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = isOn ? 1f : 0f;
            _sound_text.text = isOn ? "Sound On" : "Sound Off";
        }
    }
}
