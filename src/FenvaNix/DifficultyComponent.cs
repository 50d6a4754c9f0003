/*
 * Wraps one collapsible difficulty group in the level-select list. The group has a header button
 * with a label, a progress count and two badges, plus a nested scroll view holding one
 * LevelComponent per level. SetGameType fills or recycles those level cards from the chosen game's
 * per-difficulty level table and updates the progress display. ChangeState switches between Expand
 * and Fold, which tween the group's height with DOTween and re-run the parent VerticalLayoutGroup
 * on every tween step so the groups below slide along. The two tweeners and the expanded flag are
 * shared state, and starting either direction always kills the other tween first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

namespace FenvaNix {

    public class DifficultyComponent : WUIComponent {

        private EGameType _eGameType;

        private EDifficulty _eDifficulty;

        public EDifficulty eDifficulty { get { return _eDifficulty; } }

        private Button _top_btn;

        private Text _diff_text;

        private Text _progress_text;

        private Image _badge_dark_image;

        private Image _badge_light_image;

        private ScrollRect _scroll_rect;

        /// <summary>
        /// Only grows, through Add; entries past the current level count are hidden rather than
        /// destroyed, so a later SetGameType can reuse them.
        /// </summary>
        private List<LevelComponent> _levelComponentList = new List<LevelComponent>();

        /// <summary>
        /// Layout group of the parent list container, found through transform.parent, so this
        /// group's GameObject must sit directly under that container.
        /// </summary>
        private VerticalLayoutGroup _verticalLayoutGroup;

        public DifficultyComponent(EDifficulty eDiff, GameObject gb)
            : base(gb, gb != null ? gb.transform.parent : null) {
            _eDifficulty = eDiff;

            _top_btn = gameObject.GetComponent<Button>();

            _diff_text = GetComponentInNode<Text>("Text_lable");
            _progress_text = GetComponentInNode<Text>("Text_lable_progress");

            _badge_dark_image = GetComponentInNode<Image>("badge_dark");
            _badge_light_image = GetComponentInNode<Image>("badge_light");

            _scroll_rect = GetComponentInNode<ScrollRect>("Scroll View Levels");
            // The level list starts hidden; Expand shows it, and a Fold that runs to completion
            // hides it again.
            _scroll_rect.content.gameObject.SetActive(false);

            _verticalLayoutGroup = gameObject.transform.parent.GetComponent<VerticalLayoutGroup>();

            UpdateLanguage(ClientConfig.LANGUAGE);
        }

        public void SetGameType(EGameType eGameType) {
            LevelComponent levelComponent = null;
            int totalLevelCount = 0;
            switch (eGameType) {
                case EGameType.Line:
                        List<LineLevelRowData> lineLevelDataList = null;
                        // A difficulty missing from the Line table counts as zero levels, so every
                        // existing card is hidden and progress is measured against a total of 0.
                        if (!LineGamingScene.diff2levelDataListDict.TryGetValue(eDifficulty, out lineLevelDataList)) {
                            lineLevelDataList = new List<LineLevelRowData>();
                        }
                        totalLevelCount = lineLevelDataList.Count;

                        // 刷新自己管理的关卡组件列表
                        for (int i = 0, len = Mathf.Max(lineLevelDataList.Count, _levelComponentList.Count); i < len; i++) {
                            // The loop runs to the larger of the row count and the card count.
                            // With 3 cards and 5 rows, cards 0-2 are reused and 2 are created;
                            // with 5 cards and 3 rows, cards 3 and 4 are hidden.
                            if (i < _levelComponentList.Count) {
                                levelComponent = _levelComponentList[i];
                            } else {
                                // New cards are built from the per-difficulty prefab name, the
                                // same names DifficultyPanel preloads, and are parented under this
                                // group's scroll content.
                                levelComponent = new LevelComponent("level_component_" + _eDifficulty.ToString().ToLower(), _scroll_rect.content.transform);
                                _levelComponentList.Add(levelComponent);
                            }

                            if (i < lineLevelDataList.Count) {
                                levelComponent.gameObject.SetActive(true);
                                levelComponent.SetData(eGameType, _eDifficulty, lineLevelDataList[i]);
                                // Moving each card to the end in index order keeps the sibling
                                // order, and so the vertical layout, in step with list order even
                                // after reuse.
                                levelComponent.gameObject.transform.SetAsLastSibling();
                            } else {
                                levelComponent.gameObject.SetActive(false);
                                levelComponent.gameObject.transform.SetAsLastSibling();
                            }
                        }
                    break;
                case EGameType.Pipe:
                        List<Pipe_levelRowData> pipeLevelDataList = null;
                        // Same refresh as the Line branch, but it reads the Pipe level table.
                        if (!PipeGamingScene.diff2levelDataListDict.TryGetValue(eDifficulty, out pipeLevelDataList)) {
                            pipeLevelDataList = new List<Pipe_levelRowData>();
                        }
                        totalLevelCount = pipeLevelDataList.Count;

                        // 刷新自己管理的关卡组件列表
                        for (int i = 0, len = Mathf.Max(pipeLevelDataList.Count, _levelComponentList.Count); i < len; i++) {
                            if (i < _levelComponentList.Count) {
                                levelComponent = _levelComponentList[i];
                            } else {
                                levelComponent = new LevelComponent("level_component_" + _eDifficulty.ToString().ToLower(), _scroll_rect.content.transform);
                                _levelComponentList.Add(levelComponent);
                            }

                            if (i < pipeLevelDataList.Count) {
                                levelComponent.gameObject.SetActive(true);
                                levelComponent.SetData(eGameType, _eDifficulty, pipeLevelDataList[i]);
                                levelComponent.gameObject.transform.SetAsLastSibling();
                            } else {
                                levelComponent.gameObject.SetActive(false);
                                levelComponent.gameObject.transform.SetAsLastSibling();
                            }
                        }
                    break;
            }

            // Progress counts the player's recorded level entries for this game and difficulty;
            // for example, 4 records out of 12 rows shows "-4/12-".
            int passCount = Singleton<PlayerInfoData>.Instance.GetLevelInfoList(eGameType, _eDifficulty).Count;
            _progress_text.text = "-" + passCount + "/" + totalLevelCount + "-";
            // The light badge shows only when the two counts match exactly. With no levels and no
            // records, both counts are 0, so the light badge shows.
            _badge_dark_image.gameObject.SetActive(passCount != totalLevelCount);
            _badge_light_image.gameObject.SetActive(passCount == totalLevelCount);
        }

        public override void UpdateLanguage(SystemLanguage currentLanguage) {
            base.UpdateLanguage(currentLanguage);

            // The label is the enum name and does not change with currentLanguage.
            _diff_text.text = _eDifficulty.ToString();
        }

        #region 调用层用

        public bool isOpen { get { return _isExpand; } }

        public void ChangeState() {
            // The flag flips at once, even though the height tween takes time to finish.
            if (_isExpand) {
                Fold();
            } else {
                Expand();
            }
        }

        private bool _isExpand;

        /// <summary>
        /// The height a group folds to.
        /// </summary>
        public const float FoldedHeight = 172;

        /// <summary>
        /// Kept until a Fold clears it, so calling Expand again while already expanded does not
        /// restart the animation.
        /// </summary>
        private Tweener _openTweener;

        private Tweener _closeTweener;

        private void Expand() {
            _isExpand = true;
            if (_closeTweener != null) {
                _closeTweener.Kill();
            }
            _closeTweener = null;

            if (_openTweener == null) {
                // The content is shown before the height grows so the cards are visible during the
                // bounce toward the 1100 height over 0.4s.
                _scroll_rect.content.gameObject.SetActive(true);
                RectTransform container = gameObject.transform as RectTransform;
                _openTweener = container.DOSizeDelta(new Vector2(container.sizeDelta.x, 1100), 0.4f);
                _openTweener.SetEase(Ease.OutBounce);
                _openTweener.OnUpdate(() => {
                    // Re-places the groups on every tween step; without it, the groups below would
                    // overlap the resizing one until the next layout pass.
                    _verticalLayoutGroup.SetLayoutVertical();
                });
            }
        }

        private void Fold() {
            _isExpand = false;
            if (_openTweener != null) {
                // Kill stops the open tween without completing it, so the fold animates from
                // whatever partial height was reached.
                _openTweener.Kill();
            }
            _openTweener = null;

            if (_closeTweener == null) {
                RectTransform container = gameObject.transform as RectTransform;
                _closeTweener = container.DOSizeDelta(new Vector2(container.sizeDelta.x, FoldedHeight), 1f);
                _closeTweener.SetEase(Ease.OutBounce);
                _closeTweener.OnUpdate(() => {
                    _verticalLayoutGroup.SetLayoutVertical();
                });
                // Runs only if the fold finishes; if an Expand kills this tween first, the content
                // stays active and keeps its scroll position.
                _closeTweener.OnComplete(() => {
                    // Resets the level list to the top so the next expansion starts at the first
                    // card.
                    _scroll_rect.content.localPosition = Vector3.zero;
                    _scroll_rect.content.gameObject.SetActive(false);
                });
            }
        }
        #endregion
    }
}
