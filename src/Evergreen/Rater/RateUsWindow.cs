/*
 * Asks for a rating and reports the result once to a caller's callback. On Android it shows a
 * window through the state provider and waits for MarkRated or MarkUnrated. On iPhone it reports
 * ShowIOSRateWindow's result at once, and on other platforms it reports false at once.
 * SendCallback clears the callback, so each Show reports at most once.
 */
using System;
using UnityEngine;
using Evergreen.Interaction;

namespace Evergreen.Rater
{
    public class RateUsWindow : MonoBehaviour
    {
        [SerializeField]
        private BaseStateAnimationProvider state = default;
        private Action<bool> callback;

        /// <summary>
        /// Editor test entry that only logs the reported result.
        /// </summary>
        [ContextMenu("Show rater")]
        private void Show()
        {
            callback = (wasShown) =>
            {
                Debug.Log("Shown: " + wasShown);
            };

            TryShowWindow();
        }

        public void Show(Action<bool> callback)
        {
            // Replaces any pending callback without invoking it.
            this.callback = callback;

            TryShowWindow();
        }

        public void Hide()
        {
            // Only Android shows the window, so Hide does nothing elsewhere.
            if (Application.platform == RuntimePlatform.Android)
            {
                state.Hide();
            }
        }

        public void MarkRated()
        {
            SendCallback(true);
        }

        public void MarkUnrated()
        {
            SendCallback(false);
        }

        private void SendCallback(bool wasRated)
        {
            if (callback != null)
            {
                callback(wasRated);
            }

            // Cleared even when null, so a second MarkRated after a report does nothing.
            callback = null;
        }

        private void TryShowWindow()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                state.Show();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SendCallback(ShowIOSRateWindow());
            }
            else
            {
                SendCallback(false);
            }
        }

        private bool ShowIOSRateWindow()
        {
            return false;
        }
    }
}
