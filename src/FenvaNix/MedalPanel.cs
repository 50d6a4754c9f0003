/*
 * Shows per-difficulty statistics for one game type: how many levels the player has finished out
 * of the total, the average finishing time, and a light or dark badge. MedalPanel looks for one
 * child node per EDifficulty value under the scroll view and wraps each node it finds in a
 * MedalComponentInMedal. Every Open passes the panel's eGameType to each wrapper's RefreshData.
 * Each wrapper also listens to PlayerInfoData.onLevelInfoChange and redraws itself when a change
 * is for the game type it last showed and its node is active.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenvaNix
{
    public class MedalComponentInMedal : WUIComponent
    {
        EDifficulty _eDifficulty; // 难度

        /// <summary>
        /// Set by RefreshData. Until the first call it holds the enum's default value, which the
        /// change handler compares against.
        /// </summary>
        EGameType _eGameType;

        Text _title_text; // 标题

        Text _left1_text;
        Text _right1_text;

        Text _left2_text;
        Text _right2_text;

        Image _badge_light_image;
        Image _badge_dark_image;

        /// <summary>
        /// The wrapper's parent is the node's own parent, and a null node gives a null parent. The
        /// difficulty title and the two fixed labels are written once here, not on refresh.
        /// </summary>
        public MedalComponentInMedal(EDifficulty eDiff, GameObject gb) : base(gb, (gb != null) ? gb.transform.parent : null)
        {
            _eDifficulty = eDiff;

            _title_text = this.GetComponentInNode<Text>("Text_level");
            _title_text.text = _eDifficulty.ToString();
            _badge_light_image = this.GetComponentInNode<Image>("Image_badge_light");
            _badge_dark_image = this.GetComponentInNode<Image>("Image_badge_dark");

            _left1_text = this.GetComponentInNode<Text>("Image_level_bg/Text_lab");
            _left1_text.text = "Levels Completed";
            _right1_text = this.GetComponentInNode<Text>("Image_level_bg/Text_rate");

            _left2_text = this.GetComponentInNode<Text>("Image_time_bg/Text_lab");
            _left2_text.text = "Average Time";
            _right2_text = this.GetComponentInNode<Text>("Image_time_bg/Text_rate");

            // Changes that arrive while the node is inactive or that are for another game type are
            // ignored, so a hidden component catches up only on the next RefreshData call from
            // MedalPanel.Open.
            Singleton<PlayerInfoData>.Instance.onLevelInfoChange += (EGameType arg1, EDifficulty arg2, int arg3, float arg4) =>
            {
                if (gameObject.activeInHierarchy)
                {
                    if (arg1 == _eGameType)
                    {
                        RefreshData(arg1);
                    }
                }
            };
        }

        public void RefreshData(EGameType gameType)
        {
            _eGameType = gameType;
            int totalCount = 0;
            // The total level count comes from the static level table of the scene for the game
            // type. A difficulty with no entry there hides this component and returns before any
            // text is touched.
            switch (_eGameType)
            {
                case EGameType.Line:
                    if (LineGamingScene.diff2levelDataListDict.ContainsKey(_eDifficulty))
                    {
                        gameObject.SetActive(true);
                        totalCount = LineGamingScene.diff2levelDataListDict[_eDifficulty].Count;
                    }
                    else
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                    break;

                case EGameType.Pipe:
                    if (PipeGamingScene.diff2levelDataListDict.ContainsKey(_eDifficulty))
                    {
                        gameObject.SetActive(true);
                        totalCount = PipeGamingScene.diff2levelDataListDict[_eDifficulty].Count;
                    }
                    else
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                    break;

                // Other game types only log an error and go on with totalCount at 0, so an empty
                // record list then shows 0/0 with the light badge.
                default:
                    Debug.LogError(_eGameType.ToString() + "缺少当前难度总关数计算逻辑!");
                    break;
            }

            List<LevelInfoData> dataList = Singleton<PlayerInfoData>.Instance.GetLevelInfoList(_eGameType, _eDifficulty); // 获取指定难度的玩家数据

            // Sums passTimes over the completed levels and divides by their number: times 30 and
            // 90 give 60. With no records this is 0/0, which yields NaN, so the text below uses
            // 00:00 instead of formatting it.
            float averageTime = 0f;
            foreach (LevelInfoData item in dataList)
            {
                averageTime += item.passTimes;
            }
            averageTime /= dataList.Count;

            // For example, 12 records out of 40 levels show 12/40 and the dark badge; the light
            // badge appears only when the two counts are equal.
            _right1_text.text = dataList.Count + "/" + totalCount;
            _badge_light_image.gameObject.SetActive(dataList.Count == totalCount);
            _badge_dark_image.gameObject.SetActive(dataList.Count != totalCount);

            if (dataList.Count != 0)
            {
                _right2_text.text = MyTools.FormationTimes(averageTime);
            }
            else
            {
                _right2_text.text = "00:00";
            }
        }
    }

    public class MedalPanel : PuzzledPanel
    {
        Text _title_text;

        ScrollRect _scroll_rect;

        Dictionary<EDifficulty, MedalComponentInMedal> _eDiff2ComponentDict = new Dictionary<EDifficulty, MedalComponentInMedal>();

        public MedalPanel() : base("medal_panel")
        {
        }

        public override void DoStart()
        {
            base.DoStart();

            _title_text = this.GetComponentInNode<Text>("Text_title");

            _scroll_rect = this.GetComponentInNode<ScrollRect>("Scroll View");

            // Node names are built as "medal_component_" plus the lowercased enum name, so
            // renaming an enum member breaks the lookup without any error.
            foreach (EDifficulty eDifficulty in Enum.GetValues(typeof(EDifficulty)))
            {
                Transform node = _scroll_rect.content.transform.Find("medal_component_" + eDifficulty.ToString().ToLower());
                if (node != null)
                {
                    // Absent nodes are skipped, so only difficulties present in the prefab get a
                    // component, and Open refreshes just those.
                    _eDiff2ComponentDict.Add(eDifficulty, new MedalComponentInMedal(eDifficulty, node.gameObject));
                }
            }
        }

        public override void UpdateLanguage(SystemLanguage currentLanguage)
        {
            base.UpdateLanguage(currentLanguage);
            _title_text.text = "Game Stats";
        }

        public override void Open(bool direct = false, params object[] args)
        {
            base.Open(direct, args);

            // Each component re-reads its counts here, which also switches it on or off for the
            // chosen game type.
            foreach (MedalComponentInMedal item in _eDiff2ComponentDict.Values)
            {
                item.RefreshData(eGameType);
            }
        }
    }
}
