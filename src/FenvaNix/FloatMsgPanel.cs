/*
 * Shows queued toast messages stacked upward. FloatMsg adds text to the queue and opens the panel.
 * Each DoUpdate turns at most one queued message into a FloatMsgComponent, reusing a pooled item
 * before making a new one, then updates the live messages and eases the container toward a growing
 * target offset. The panel closes itself once no live messages remain.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenvaNix {
    public class FloatMsgPanel : WPanel {

        private Transform _item_templet_tf;

        private Transform _current_msg_tf;

        private Transform _msg_item_pool_tf;

        private Vector3 floatmsg_start_pos = Vector3.up * 150;

        /// <summary>
        /// Grows by each new message's height, and the container eases toward it.
        /// </summary>
        private Vector3 _targetPos = Vector3.up * 150;

        private List<string> _waitMsgList = new List<string>();

        private List<FloatMsgComponent> _allComponentList = new List<FloatMsgComponent>();

        public FloatMsgPanel()
            : base("floatmsg_panel", 2000) {
        }

        public override void DoStart() {
            base.DoStart();

            _item_templet_tf = GetComponentInNode<Transform>("msg_item_templet");
            _current_msg_tf = GetComponentInNode<Transform>("current_msg");
            _msg_item_pool_tf = GetComponentInNode<Transform>("msg_item_pool");
        }

        public override void DoUpdate() {
            base.DoUpdate();

            //队列轮询显示
            if (_waitMsgList.Count != 0) {
                if (_item_templet_tf != null) {
                    GameObject item = null;
                    if (_msg_item_pool_tf.childCount != 0) {
                        item = _msg_item_pool_tf.GetChild(0).gameObject;
                    } else {
                        item = GameObject.Instantiate(_item_templet_tf.gameObject, _current_msg_tf);
                    }

                    FloatMsgComponent comp = new FloatMsgComponent(_waitMsgList[0], item, _current_msg_tf, _msg_item_pool_tf);

                    // The first message steps by half its height and later ones by their full
                    // height; with 60-unit items, _targetPos.y goes 150, then 180, then 240.
                    if (_targetPos == floatmsg_start_pos) {
                        _targetPos += Vector3.up * comp.rectTf.sizeDelta.y / 2;
                    } else {
                        _targetPos += Vector3.up * comp.rectTf.sizeDelta.y;
                    }
                    // Once the container arrives, the newest item sits at container y plus item y
                    // = 150. The second 60-unit item sits at -90 under a container at 240, which
                    // pushes the first item up to 210.
                    comp.rectTf.localPosition = new Vector3(_targetPos.x, -_targetPos.y, _targetPos.z) + floatmsg_start_pos;
                    _allComponentList.Add(comp);
                }

                // The message leaves the queue even when the template is missing, so the queue
                // cannot stall.
                _waitMsgList.RemoveAt(0);
            }

            for (int i = 0, len = _allComponentList.Count; i < len; i++) {
                if (_allComponentList[i].isDestroyed) {
                    // Stepping i and len back after RemoveAt keeps the next item from being
                    // skipped.
                    _allComponentList.RemoveAt(i);
                    i--;
                    len--;
                } else {
                    _allComponentList[i].DoUpdate();
                }
            }

            if (_current_msg_tf != null) {
                if (Vector3.Distance(_current_msg_tf.localPosition, _targetPos) > 0.0001f) {
                    // Covers 40% of the remaining gap each frame until the distance is within
                    // 0.0001.
                    _current_msg_tf.localPosition = Vector3.Lerp(_current_msg_tf.localPosition, _targetPos, 0.4f);
                }
            }

            if (_allComponentList.Count == 0) {
                // Closing here pairs with FloatMsg, which reopens the panel when the next message
                // arrives.
                WEntry.instance.GetManager<UIManager>().ClosePanel(GetType(), true);
            }
        }

        public void FloatMsg(string content) {
            _waitMsgList.Add(content);
            if (!isOpened) {
                WEntry.instance.GetManager<UIManager>().OpenPanel(GetType(), true);
            }
        }
    }
}
