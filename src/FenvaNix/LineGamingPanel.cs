/*
 * Specializes the in-game HUD for the line-drawing game and routes its buttons to the current
 * LineGamingScene. The menu button opens the option panel for the Line game. Undo and hint each
 * log an SDK event with the level's difficulty and index before acting on the scene. Back returns
 * to the main scene and reopens the difficulty picker on the level's difficulty.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace FenvaNix
{
    public class LineGamingPanel : GamingPanel
    {
        public LineGamingPanel() : base("line_gaming_panel")
        {
        }

        public override void DoStart()
        {
            base.DoStart();
        }

        protected override void OnClickButtonMenu()
        {
            WEntry.instance.GetManager<WUIManager>().OpenPanel<OptionPanel>(args: EGameType.Line);
        }

        protected override void OnClickButtonBackStep()
        {
            // Does nothing when the current scene is not a line scene.
            LineGamingScene scene = WEntry.instance.GetManager<WSceneManager>().currentScene as LineGamingScene;
            if (scene != null)
            {
                MagicSdk.Instance.onEvent("use_back", MyTools.GetSDKLevelInfo((EDifficulty)scene.currentLevelRowData.difficulty, scene.currentLevelRowData.index));
                scene.Revoke();
            }
        }

        protected override void OnClickButtonPrompt()
        {
            // Re-checks the price here because the button state may lag behind the
            // balance.
            if (Singleton<PlayerInfoData>.Instance.coin >= MyDefine.TIP_COST_COIN)
            {
                LineGamingScene scene = WEntry.instance.GetManager<WSceneManager>().currentScene as LineGamingScene;
                if (scene != null)
                {
                    MagicSdk.Instance.onEvent("use_hint", MyTools.GetSDKLevelInfo((EDifficulty)scene.currentLevelRowData.difficulty, scene.currentLevelRowData.index));
                    // Coins are taken only after the hint runs and only when a line scene is
                    // present, so no charge is made without a scene.
                    scene.Hint();
                    Singleton<PlayerInfoData>.Instance.coin -= MyDefine.TIP_COST_COIN;
                    // Calls the base method last, which only plays the hint sound.
                    base.OnClickButtonPrompt();
                }          
            }
        }
        protected override void OnClickButtonBack()
        {
            LineGamingScene scene = WEntry.instance.GetManager<WSceneManager>().currentScene as LineGamingScene;
            if (scene != null)
            {
                // The level row is stored in a local before leaving the scene, so the callback can
                // still read its difficulty after the scene changes.
                LineLevelRowData oldLevelData = scene.currentLevelRowData;
                if (oldLevelData != null)
                {
                    MyTools.BackToMainScene((com) =>
                    {
                        // Reopens the difficulty picker only when the return reports success.
                        if (com)
                        {
                            WEntry.instance.GetManager<UIManager>().ClosePanel();
                            WEntry.instance.GetManager<UIManager>().OpenPanel<DifficultyPanel>(args: new object[] { EGameType.Line, (EDifficulty)oldLevelData.difficulty });
                        }
                    });
                }
            }
        }

        /// <summary>
        /// The plus button does nothing in the line game.
        /// </summary>
        protected override void OnClickButtonPlus()
        {
        }
    }
}
