/*
 * Runs the pipe tutorial by pointing a finger image at one pipe at a time. BeginGuide orders the
 * given pipes left to right and starts the walk. Each DoNextGuide call advances to the next pipe,
 * leaves only that pipe's button clickable, and re-parents the finger onto it. Past the last pipe,
 * or when the panel closes, ResetFinger puts the finger back under the panel, hides it and rewinds
 * the index to -1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaNix
{
    public class PipeGuidePanel : WPanel
    {
        PipeGamingScene _curScene;
        Image _fingerImage;

        RectTransform _selfPanel;

        List<PipeItem> _guidePipeList = new List<PipeItem>();

        public PipeGuidePanel() : base("pipe_guide_panel")
        {
            _curScene = WEntry.instance.GetManager<SceneManager>().GetLogic<PipeGamingScene>();
        }

        /// <summary>
        /// -1 means no step is showing. DoNextGuide increments before use, so the first step is 0.
        /// BeginGuide does not reset this value, so it relies on an earlier ResetFinger.
        /// </summary>
        int _curGuideIndex = -1;

        public override void DoStart()
        {
            base.DoStart();
            _fingerImage = this.GetComponentInNode<Image>("Image_finger");
            _selfPanel = this.GetComponentInNode<RectTransform>("pipe_guide_panel");
        }

        public void BeginGuide(List<PipeItem> toGuideBtnList)
        {
            _fingerImage.gameObject.SetActive(true);
            _guidePipeList.Clear();

            // Sorts the caller's list in place by grid x, ascending, by swapping: x values 3,1,2
            // become 1,3,2 and then 1,2,3. Pipes with equal x may change order.
            for (int i = 0; i < toGuideBtnList.Count; i++)
            {
                for (int j = i; j < toGuideBtnList.Count; j++)
                {
                    if (toGuideBtnList[i].CurGridPos.x > toGuideBtnList[j].CurGridPos.x)
                    {
                        PipeItem ti = toGuideBtnList[i];
                        toGuideBtnList[i] = toGuideBtnList[j];
                        toGuideBtnList[j] = ti;
                    }
                }
            }

            for (int i = 0; i < toGuideBtnList.Count; i++)
            {
                _guidePipeList.Add(toGuideBtnList[i]);
            }

            DoNextGuide();
        }

        public void GetCurGuide()
        {
        }

        public void DoNextGuide()
        {
            _curGuideIndex++;

            if (_curGuideIndex > _guidePipeList.Count - 1)
            {
                ResetFinger();
                return;
            }

            for (int i = 0; i < _guidePipeList.Count; i++)
            {
                if (i == _curGuideIndex)
                {
                    Debug.LogError("to guide finger is  " + _guidePipeList[i].PipeBtn.name);
                    _guidePipeList[i].PipeBtn.interactable = true;
                    // Re-parenting and then zeroing the local position and scale centres the
                    // finger on the pipe at unit scale, whatever the pipe's own layout.
                    _fingerImage.rectTransform.SetParent(_guidePipeList[i].RectTransform);
                    _fingerImage.rectTransform.localScale = Vector3.one;
                    _fingerImage.rectTransform.localPosition = Vector3.zero;
                }
                else
                {
                    _guidePipeList[i].PipeBtn.interactable = false;
                }
            }
        }

        public void ResetFinger()
        {
            _fingerImage.rectTransform.SetParent(_selfPanel);
            _fingerImage.gameObject.SetActive(false);
            _curGuideIndex = -1;
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
        }

        public override void Close(bool direct = false)
        {
            ResetFinger();
            base.Close(direct);
        }
    }
}
