/*
 * In-game options dialog shared by the line and pipe games: it closes itself, restarts the level,
 * returns to level selection or home, and switches all sound on or off. DoStart looks up the
 * controls and routes every button to OnClickBtn through WEventTriggerListener, which picks the
 * action by comparing the clicked object; DoDestroy removes the same handlers. The sound toggle
 * drives music and effect volume together, setting each to 1 or 0, and RefreshSoundToggle then
 * mirrors the music volume into the two toggles and the label. The restart and choose actions
 * branch on eGameType and call into the current scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenvaNix
{
    public class OptionPanel : PuzzledPanel
    {
        Text _title_text;
        Button _close_btn;
        Button _continue_btn;
        Text _continue_text;
        Button _restart_btn;
        Text _restart_text;
        Toggle _sound_tog;
        Toggle _sound_icon_tog;
        Text _sound_icon_text;
        Button _choose_btn;
        Text _choose_text;
        Button _home_btn;
        Text _home_text;

        public OptionPanel() : base("option_panel")
        {
        }

        public override void DoStart()
        {
            base.DoStart();
            _title_text = this.GetComponentInNode<Text>("Text_title");
            _close_btn = this.GetComponentInNode<Button>("Button_close");
            WEventTriggerListener.Get(_close_btn.gameObject).onClick += OnClickBtn;

            _continue_btn = this.GetComponentInNode<Button>("Button_continue");
            WEventTriggerListener.Get(_continue_btn.gameObject).onClick += OnClickBtn;
            _continue_text = _continue_btn.transform.Find("Text_lable").GetComponent<Text>();

            _restart_btn = this.GetComponentInNode<Button>("Button_restart");
            WEventTriggerListener.Get(_restart_btn.gameObject).onClick += OnClickBtn;
            _restart_text = _restart_btn.transform.Find("Text_lable").GetComponent<Text>();

            _sound_tog = this.GetComponentInNode<Toggle>("Toggle_sound");
            // The initial state reads only the music volume, while Open later also counts effect
            // volume. The icon toggle is set to the opposite state.
            _sound_tog.isOn = WEntry.instance.GetManager<WAudioManager>().music_volume > 0.01f;
            // The listener ignores the new value passed in and rereads the toggle inside
            // OnToggleChange.
            _sound_tog.onValueChanged.AddListener(arg0 => OnToggleChange(_sound_tog));

            _sound_icon_tog = this.GetComponentInNode<Toggle>("Toggle_sound_icon");
            _sound_icon_tog.isOn = !_sound_tog.isOn;
            _sound_icon_text = _sound_icon_tog.transform.Find("Text_lable").GetComponent<Text>();

            _choose_btn = this.GetComponentInNode<Button>("Button_choose");
            WEventTriggerListener.Get(_choose_btn.gameObject).onClick += OnClickBtn;
            _choose_text = _choose_btn.transform.Find("Text_lable").GetComponent<Text>();

            _home_btn = this.GetComponentInNode<Button>("Button_home");
            WEventTriggerListener.Get(_home_btn.gameObject).onClick += OnClickBtn;
            _home_text = _home_btn.transform.Find("Text_lable").GetComponent<Text>();
        }

        public override void DoDestroy()
        {
            base.DoDestroy();
            // Unsubscribing is only attempted when the panel's game object still exists. The
            // button fields are filled in DoStart, so this relies on DoStart having run.
            if (gameobject != null)
            {
                WEventTriggerListener.Get(_close_btn.gameObject).onClick -= OnClickBtn;
                WEventTriggerListener.Get(_continue_btn.gameObject).onClick -= OnClickBtn;
                WEventTriggerListener.Get(_restart_btn.gameObject).onClick -= OnClickBtn;
                WEventTriggerListener.Get(_choose_btn.gameObject).onClick -= OnClickBtn;
                WEventTriggerListener.Get(_home_btn.gameObject).onClick -= OnClickBtn;
            }
        }

        public override void UpdateLanguage(SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            _title_text.text = "Option";
            _continue_text.text = "Continue";
            _restart_text.text = "Restart";
            // The sound label is set here together with the other strings, and RefreshSoundToggle
            // also resyncs both toggles with the current music volume.
            RefreshSoundToggle();
            _choose_text.text = "Choose";
            _home_text.text = "Home";
        }

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);
            // Sound counts as on if either volume is above 0.01. The explicit OnToggleChange call
            // then makes both volumes match the toggle: music 0 with effects 0.5 turns the toggle
            // on and raises both to 1.
            _sound_tog.isOn = WEntry.instance.GetManager<WAudioManager>().music_volume > 0.01f || WEntry.instance.GetManager<WAudioManager>().effect_volume > 0.01f;
            OnToggleChange(_sound_tog);
        }

        private void OnClickBtn(GameObject gb)
        {
            // Close and continue do the same thing. A click on any other object matches no branch
            // and does nothing.
            if (gb == _close_btn.gameObject || gb == _continue_btn.gameObject)
            { // 关闭按钮或继续按钮
                Close();
            }
            else if (gb == _choose_btn.gameObject)
            { // 选关按钮
                OnClickChooseBtn();
            }
            else if (gb == _home_btn.gameObject)
            { // 主页按钮
                OnClickHomeBtn();
            }
            else if (gb == _restart_btn.gameObject)
            { // 重置按钮
                OnClickRestartBtn();
            }
        }

        public void OnClickChooseBtn()
        {
            // The panel closes first in both branches. In the line game nothing more happens
            // unless the current scene is a LineGamingScene with a loaded level row.
            Close();
            switch (eGameType)
            {
                case EGameType.Line:
                    LineGamingScene curScene = WEntry.instance.GetManager<WSceneManager>().currentScene as LineGamingScene;
                    if (curScene != null)
                    {
                        LineLevelRowData oldLevelData = curScene.currentLevelRowData;
                        if (oldLevelData != null)
                        {
                            // Once the main scene reports completion (com true), ClosePanel(null)
                            // runs and the difficulty panel opens on the difficulty of the level
                            // being played, read from the row captured before leaving.
                            MyTools.BackToMainScene((bool com) =>
                            {
                                if (com)
                                {
                                    WEntry.instance.GetManager<UIManager>().ClosePanel(null);
                                    WEntry.instance.GetManager<UIManager>().OpenPanel<DifficultyPanel>(false, null, EGameType.Line, (EDifficulty)oldLevelData.difficulty);
                                }
                            });
                        }
                    }
                    break;
                case EGameType.Pipe:
                    // The pipe game stays in its scene: after ClosePanel(null), navigation is
                    // handed to PipeGamingScene.OnBackSelectLevel.
                    WEntry.instance.GetManager<UIManager>().ClosePanel(null);
                    ((PipeGamingScene)WEntry.instance.GetManager<SceneManager>().currentScene).OnBackSelectLevel();
                    break;
            }
        }

        public void OnClickHomeBtn()
        {
            // This path uses the same ClosePanel(null) as the choose path, but BackToMainScene
            // gets no completion callback, so this code opens no panel afterwards.
            WEntry.instance.GetManager<UIManager>().ClosePanel(null);
            MyTools.BackToMainScene();
        }

        public void OnClickRestartBtn()
        {
            Close();
            switch (eGameType)
            {
                case EGameType.Line:
                    LineGamingScene curScene = (LineGamingScene)WEntry.instance.GetManager<SceneManager>().currentScene;
                    if (curScene != null)
                    {
                        // The restart event is reported to the SDK only when ResetPass returns
                        // true, with the difficulty and index of the current level row.
                        if (curScene.ResetPass())
                        {
                            MagicSingleton<MagicSdk>.Instance.onEvent("use_restart", MyTools.GetSDKLevelInfo((EDifficulty)curScene.currentLevelRowData.difficulty, curScene.currentLevelRowData.index));
                        }
                    }
                    break;
                case EGameType.Pipe:
                    ((PipeGamingScene)WEntry.instance.GetManager<SceneManager>().currentScene).OnRestartLevel();
                    break;
            }
        }

        private void OnToggleChange(Toggle tog)
        {
            // Only the main sound toggle changes volume. The icon toggle has no listener here and
            // only mirrors the state.
            if (tog == _sound_tog)
            {
                if (tog.isOn)
                {
                    WEntry.instance.GetManager<WAudioManager>().music_volume = 1f;
                    WEntry.instance.GetManager<WAudioManager>().effect_volume = 1f;
                }
                else
                {
                    WEntry.instance.GetManager<WAudioManager>().music_volume = 0f;
                    WEntry.instance.GetManager<WAudioManager>().effect_volume = 0f;
                }
                RefreshSoundToggle();
            }
        }

        private void RefreshSoundToggle()
        {
            // The display follows music volume alone, with the same 0.01 threshold used elsewhere.
            // Because OnToggleChange sets both volumes to the same value, the two normally agree.
            if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0.01f)
            {
                _sound_tog.isOn = true;
                _sound_icon_tog.isOn = false;
                _sound_icon_text.text = "Sound On";
            }
            else
            {
                _sound_tog.isOn = false;
                _sound_icon_tog.isOn = true;
                _sound_icon_text.text = "Sound Off";
            }
        }
    }
}
