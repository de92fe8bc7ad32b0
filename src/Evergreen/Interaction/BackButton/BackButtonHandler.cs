/*
 * Sends each Escape key release to one enabled handler. OnEnable adds a handler to a static list,
 * which is then re-sorted by priority, and OnDisable removes it. The first Awake creates a single
 * monitor object whose Update raises an event on Escape key-up. InvokeReceiver then calls the
 * last, highest-priority handler in the list. Subclasses supply only HandleBackButtonClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement;

namespace Evergreen.Interaction.BackButton
{
    public abstract class BackButtonHandler : MonoBehaviour
    {
        private static readonly List<BackButtonHandler> receivers = new List<BackButtonHandler>();

        [SerializeField]
        private int priority = default;

        /// <summary>
        /// Shared by all handlers. It is recreated only when it reads as null, for example after
        /// its object is destroyed.
        /// </summary>
        private static BackButtonMonitor monitor;

        protected abstract void HandleBackButtonClicked();

        private static int Compare(BackButtonHandler a, BackButtonHandler b)
        {
            return a.priority.CompareTo(b.priority);
        }

        private static void InvokeReceiver()
        {
            if (receivers.Count > 0)
            {
                // The sort is ascending, so priorities 0, 5 and 10 call the handler with 10.
                // List.Sort is not stable, so the winner among equal priorities is not fixed.
                receivers.Last().HandleBackButtonClicked();
            }
        }

        private void OnEnable()
        {
            Activate();
        }

        private void OnDisable()
        {
            Deactivate();
        }

        private void Activate()
        {
            receivers.Add(this);
            // Re-sorting on each add keeps the last element the highest priority even when
            // handlers are enabled out of order.
            receivers.Sort(Compare);
        }

        private void Deactivate()
        {
            receivers.Remove(this);
        }

        private void Awake()
        {
            if (monitor == null)
            {
                monitor = BackButtonMonitor.Create();

                monitor.OnBackButtonClicked += InvokeReceiver;
            }
        }

        private class BackButtonMonitor : MonoBehaviour
        {
            public static BackButtonMonitor Create()
            {
                return new GameObject("BackButtonMonitor", typeof(BackButtonMonitor)).GetComponent<BackButtonMonitor>();
            }

            /// <summary>
            /// Starts with an empty delegate, so invoking it needs no null check.
            /// </summary>
            public event Action OnBackButtonClicked = () => { };

            private void Update()
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnBackButtonClicked();
                }
            }
        }
    }
}
