/*
 * Shows or hides at once by toggling the GameObject, then raises the completion event in the same
 * call.
 */
using System;
using UnityEngine;

namespace Evergreen.Interaction
{
    public class InstantAnimationProvider : BaseStateAnimationProvider
    {
        /// <summary>
        /// Empty delegate defaults let Show and Hide invoke the events with no subscribers.
        /// </summary>
        public override event Action OnShowCompleted = () => { };
        public override event Action OnHideCompleted = () => { };

        public override void Show()
        {
            gameObject.SetActive(true);
            OnShowCompleted();
        }
        public override void Hide()
        {
            gameObject.SetActive(false);
            OnHideCompleted();
        }
    }
}
