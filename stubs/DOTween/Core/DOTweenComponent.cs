// Stand-in for DOTween's DG.Tweening.Core.DOTweenComponent, the hidden object that runs the tweens (DOTween not available here).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Lives on a GameObject named "[DOTween]", made when the first tween is created (and made
    /// again if it has been destroyed, e.g. by a scene reset). Its Update steps every live tween
    /// by Time.deltaTime. The tweens belong to this object: destroying it drops them.
    /// </summary>
    public class DOTweenComponent : MonoBehaviour
    {
        public const string GameObjectName = "[DOTween]";

        private static DOTweenComponent _instance;

        private readonly List<Tween> _tweens = new List<Tween>();

        /// <summary>Adds a new tween to the running ones and returns it.</summary>
        internal static T Play<T>(T tween) where T : Tween
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(GameObjectName);
                _instance = go.AddComponent<DOTweenComponent>();
            }
            _instance._tweens.Add(tween);
            return tween;
        }

        /// <summary>Kills the live tweens whose target is target; returns how many.</summary>
        internal static int Kill(Object target, bool complete)
        {
            int count = 0;
            if (_instance == null)
                return count;
            foreach (Tween tween in _instance._tweens.ToArray())
            {
                if (tween.IsAlive && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            // Tweens made by callbacks during this step join at the next frame.
            Tween[] running = _tweens.ToArray();
            foreach (Tween tween in running)
                tween.Step(dt);
            _tweens.RemoveAll(t => !t.IsAlive);
        }
    }
}
