/*
 * Runs the bottom tab bar of the main screen, switching between the home, medal and setting panels
 * for the inherited game type. DoStart binds the toggle group and four toggles and routes every
 * change to OnToggleSelect. Open resets the bar to the home tab.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenvaNix
{
    public class MainPanel : PuzzledPanel
    {
        #region 组件
        ToggleGroup _toggle_group;
        Toggle _homeToggle;
        Toggle _medalToggle;
        Toggle _shopToggle;
        Toggle _settingToggle;

        #endregion

        public MainPanel() : base("toggle_panel", true, 500)
        {
           

        }
    

        #region 基本接口
        public override void DoStart()
        {
            base.DoStart();

            _toggle_group = GetComponentInNode<ToggleGroup>("Bottom_group");
            _homeToggle = GetComponentInNode<Toggle>("Toggle_home");
            // The listener ignores isOn, so it runs for a toggle switching off as well as for one
            // switching on.
            _homeToggle.onValueChanged.AddListener((bool isOn) => { OnToggleSelect(_homeToggle); });
            _medalToggle = GetComponentInNode<Toggle>("Toggle_medal");
            _medalToggle.onValueChanged.AddListener((bool isOn) => { OnToggleSelect(_medalToggle); });
            _shopToggle = GetComponentInNode<Toggle>("Toggle_shop");
            _shopToggle.onValueChanged.AddListener((bool isOn) => { OnToggleSelect(_shopToggle); });
            _settingToggle = GetComponentInNode<Toggle>("Toggle_setting");
            _settingToggle.onValueChanged.AddListener((bool isOn) => { OnToggleSelect(_settingToggle); });

        }

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);
            // Forces the home tab on and opens it directly, since NotifyToggleOn only switches the
            // other tabs off and may not raise the change event.
            _homeToggle.isOn = true;
            _toggle_group.NotifyToggleOn(_homeToggle);
            OnToggleSelect(_homeToggle);
        }
        #endregion


        #region 按钮逻辑

        /// <summary>
        /// Each branch closes the two other panels before opening the chosen one with the game type
        /// as its argument. The shop toggle matches no branch, so selecting it closes and opens
        /// nothing.
        /// </summary>
        void OnToggleSelect(Toggle tog)
        {
            if (tog == _homeToggle)
            {
                WEntry.instance.GetManager<WUIManager>().ClosePanel<MedalPanel>();
                WEntry.instance.GetManager<WUIManager>().ClosePanel<SettingPanel>();
                WEntry.instance.GetManager<WUIManager>().OpenPanel<HomePanel>(args: eGameType);
            }
            else if (tog == _medalToggle)
            {
                WEntry.instance.GetManager<WUIManager>().ClosePanel<HomePanel>();
                WEntry.instance.GetManager<WUIManager>().ClosePanel<SettingPanel>();
                WEntry.instance.GetManager<WUIManager>().OpenPanel<MedalPanel>(args: eGameType);
            }
            else if (tog == _settingToggle)
            {
                WEntry.instance.GetManager<WUIManager>().ClosePanel<HomePanel>();
                WEntry.instance.GetManager<WUIManager>().ClosePanel<MedalPanel>();
                WEntry.instance.GetManager<WUIManager>().OpenPanel<SettingPanel>(args: eGameType);
            }
        }


        #endregion
    }
}
