/*
 * Builds the level-select screen for one game type from fixed difficulty groups already placed in
 * the prefab's scroll view. DoStart wraps each recognized child button in a DifficultyComponent
 * and indexes it both by difficulty and by GameObject. Open hides groups whose difficulty has no
 * level data, refreshes every group for the current game type, and can expand one group named by
 * args[1]. Clicks go through OnClickComponent, which keeps at most one group expanded and tweens
 * the scroll content so the opened group comes into view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace FenvaNix {
    public class DifficultyPanel : PuzzledPanel {

        /// <summary>
        /// These must equal the child GameObject names under the scroll content; a Button child
        /// with any other name logs an error in DoStart.
        /// </summary>
        private const string Lab_Easy = "diffculty_component_easy";
        private const string Lab_Medium = "diffculty_component_medium";
        private const string Lab_Advanced = "diffculty_component_advanced";
        private const string Lab_Hard = "diffculty_component_hard";
        private const string Lab_Expert = "diffculty_component_expert";

        private Text _title_text;
        private Button _back_button;

        private ScrollRect _scrollRect;

        /// <summary>
        /// Both maps hold the same components: this one serves lookups by difficulty in Open, and
        /// the next one resolves the clicked GameObject.
        /// </summary>
        private Dictionary<EDifficulty, DifficultyComponent> _ediff2diffComponentDict = new Dictionary<EDifficulty, DifficultyComponent>();

        private Dictionary<GameObject, DifficultyComponent> _button2diffComponentDict = new Dictionary<GameObject, DifficultyComponent>();

        public DifficultyPanel() : base("difficulty_panel", true, int.MinValue)
        {
        }

        public override List<string> ParsePreLoadComponents(params object[] args) {
            List<string> list = base.ParsePreLoadComponents(args);

            foreach (EDifficulty diff in Enum.GetValues(typeof(EDifficulty))) {
                // Preloads one card prefab per enum value, using the same "level_component_" plus
                // lower-case difficulty names that DifficultyComponent later instantiates.
                list.Add(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath("level_component_" + diff.ToString().ToLower(), UIAssetType.Component));
            }

            return list;
        }

        public override void DoStart() {
            base.DoStart();
            _title_text = GetComponentInNode<Text>("Text_title");
            _back_button = GetComponentInNode<Button>("Button_back");
            _back_button.onClick.AddListener(OnClickBack);

            _scrollRect = GetComponentInNode<ScrollRect>("Scroll View");
            Button temp = null;
            DifficultyComponent comp = null;
            // Children without a Button component are skipped, so other objects can sit in the
            // content without being treated as groups.
            for (int i = 0, len = _scrollRect.content.childCount; i < len; i++) {
                temp = _scrollRect.content.GetChild(i).GetComponent<Button>();
                if (temp != null) {
                    switch (temp.gameObject.name) {
                        case Lab_Easy:
                            comp = new DifficultyComponent(EDifficulty.Easy, temp.gameObject);
                            break;
                        case Lab_Medium:
                            comp = new DifficultyComponent(EDifficulty.Medium, temp.gameObject);
                            break;
                        case Lab_Advanced:
                            comp = new DifficultyComponent(EDifficulty.Advanced, temp.gameObject);
                            break;
                        case Lab_Hard:
                            comp = new DifficultyComponent(EDifficulty.Hard, temp.gameObject);
                            break;
                        case Lab_Expert:
                            comp = new DifficultyComponent(EDifficulty.Expert, temp.gameObject);
                            break;
                        default:
                            Debug.LogError("无法识别的难度按钮!");
                            break;
                    }

                    if (comp != null) {
                        // Dictionary.Add throws on a duplicate key, so two buttons resolving to
                        // the same difficulty would stop DoStart here.
                        _ediff2diffComponentDict.Add(comp.eDifficulty, comp);
                        _button2diffComponentDict.Add(temp.gameObject, comp);
                    }

                    WEventTriggerListener.Get(temp.gameObject).onClick += OnClickComponent;
                }
            }
        }

        public override void Open(bool direct = false, params object[] args) {
            base.Open(direct, args);

            _title_text.text = eGameType.ToString();

            switch (eGameType) {
                case EGameType.Line:
                    foreach (EDifficulty ediff in Enum.GetValues(typeof(EDifficulty))) {
                        if (_ediff2diffComponentDict.ContainsKey(ediff)) {
                            // A group stays visible only if the game's level table has an entry
                            // for its difficulty; hidden groups are still refreshed below.
                            _ediff2diffComponentDict[ediff].gameObject.SetActive(LineGamingScene.diff2levelDataListDict.ContainsKey(ediff));
                        }
                    }
                    break;
                case EGameType.Pipe:
                    foreach (EDifficulty ediff in Enum.GetValues(typeof(EDifficulty))) {
                        if (_ediff2diffComponentDict.ContainsKey(ediff)) {
                            _ediff2diffComponentDict[ediff].gameObject.SetActive(PipeGamingScene.diff2levelDataListDict.ContainsKey(ediff));
                        }
                    }
                    break;
            }

            foreach (DifficultyComponent diffComp in _ediff2diffComponentDict.Values) {
                diffComp.SetGameType(eGameType);
            }

            DifficultyComponent tempComp;
            // If args[1] is an EDifficulty that has a built group, that group is expanded exactly
            // as if it had been clicked.
            if (args.Length > 1 && args[1] is EDifficulty && _ediff2diffComponentDict.TryGetValue((EDifficulty) args[1], out tempComp)) {
                OnClickComponent(tempComp.gameObject);
            }
        }

        public override void Close(bool direct = false) {
            if (_currentComponent != null) {
                // Clicking the current group again folds it, scrolls back to 0 and clears
                // _currentComponent, so the next Open starts with every group folded.
                OnClickComponent(_currentComponent.gameObject);
            }

            base.Close(direct);
        }

        private DifficultyComponent _currentComponent = null;

        private void OnClickComponent(GameObject btnGb) {
            DifficultyComponent thisComponent = null;
            // An unknown GameObject leaves thisComponent null, which falls into the else branch
            // and only folds and scrolls to the top.
            _button2diffComponentDict.TryGetValue(btnGb, out thisComponent);

            // 这里文件夹只有合并的逻辑是没有关闭的逻辑的, 然而点击相同文件夹还是要关闭其文件夹, 所以加了 if 块
            if (_currentComponent != null && _currentComponent.isOpen) {
                // Folds the open group first, so at most one group is expanded; clicking that same
                // group leaves it folded, because the branch below does not reopen it.
                _currentComponent.ChangeState();
            }

            // Stops a running scroll tween so two moves never fight over the content position.
            if (_contentTweener != null) {
                _contentTweener.Kill();
            }
            _contentTweener = null;

            if (_currentComponent != thisComponent && thisComponent != null) {
                _currentComponent = thisComponent;
                _currentComponent.ChangeState();

                // 文件夹被点击的时候只会发生 合并 change 事件, 计算文件夹滚动大小偏移
                float moveOffset = 8;
                // Scroll target is 8 plus the folded heights of the active groups above the
                // clicked one, since only the clicked group stays open. Two groups above give
                // 8 + 344 = 352, one of them still folding from the click too.
                for (int i = 0, len = btnGb.transform.GetSiblingIndex(); i < len; i++) {
                    // Each active sibling before the clicked one adds FoldedHeight, including
                    // siblings that are not difficulty groups.
                    if (btnGb.transform.parent.GetChild(i).gameObject.activeSelf) {
                        moveOffset += DifficultyComponent.FoldedHeight;
                    }
                }

                _contentTweener = _scrollRect.content.DOLocalMoveY(moveOffset, 0.5f);
                _contentTweener.SetEase(Ease.OutCirc);
            } else {
                _currentComponent = null;
                _contentTweener = _scrollRect.content.DOLocalMoveY(0, 0.5f);
                _contentTweener.SetEase(Ease.OutCirc);
            }
        }

        private Tweener _contentTweener;

        private void OnClickBack() {
            // Returns to MainPanel with the current game type, then closes this panel, which also
            // folds any open group.
            WEntry.instance.GetManager<UIManager>().OpenPanel<MainPanel>(false, null, eGameType);
            Close(false);
        }
    }
}
