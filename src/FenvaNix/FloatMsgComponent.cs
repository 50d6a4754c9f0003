/*
 * Drives one floating message: it writes the text, holds the message fully visible, fades it out,
 * and then returns its GameObject to the pool transform before the base teardown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaNix {

    public class FloatMsgComponent : WUIComponent {
        private string _content;

        private CanvasGroup _canvas_group;

        private Text _content_text;

        private Transform _poolTf;

        public FloatMsgComponent(string content, GameObject gb, Transform parent, Transform poolTf) : base(gb, parent) {
            _content = content;

            if (gameObject != null) {
                _canvas_group = gameObject.GetComponent<CanvasGroup>();
                if (_canvas_group != null) {
                    _canvas_group.alpha = 1;
                    (_canvas_group.DOFade(0, 2).SetDelay(1)).OnComplete(() => {
                        DoDestroy();
                    });
                }

                _content_text = GetComponentInNode<Text>("msg_info");
                if (_content_text != null) {
                    _content_text.text = _content;
                }
            }

            _poolTf = poolTf;
        }

        public override void DoDestroy() {
            if (gameObject != null) {
                // Moving the item under the pool transform is what lets FloatMsgPanel pick it up
                // again as a pool child.
                gameObject.transform.SetParent(_poolTf);
            }

            base.DoDestroy();
        }
    }
}
