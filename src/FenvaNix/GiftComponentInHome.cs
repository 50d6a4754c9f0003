/*
 * Binds the pooled gift_component UI asset under the given parent transform.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenvaNix
{
    public class GiftComponentInHome : WPoolUIComponent
    {
        public GiftComponentInHome(Transform parent) : base("gift_component", parent)
        { 
        }
                                                     
    }
}
