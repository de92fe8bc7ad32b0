/*
 * Abstract contract for components that show or hide something and raise an event when each
 * finishes.
 */
using System;
using UnityEngine;

namespace Evergreen.Interaction
{
    public abstract class BaseStateAnimationProvider : MonoBehaviour
    {
        public abstract void Show();
        public abstract void Hide();
        public abstract event Action OnShowCompleted;
        public abstract event Action OnHideCompleted;
    }
}
