/*
 * Keeps an ad-consent flag in PlayerPrefs in step with either a SettingsButton or, when the object
 * has none, a Toggle on the same object. Awake shows the stored value on the control, Start
 * subscribes SetConsent, and each later change saves the flag and passes it to HAds.
 */
using HUF.Ads.API;
using UnityEngine;
using UnityEngine.UI;

namespace Sudoku
{
    public class AdConsentMediator : MonoBehaviour
    {
        private const string CONSENT_KEY = "AdsConsent";

        private SettingsButton checker;
        private Toggle toggle;

        private void Awake()
        {
            checker = GetComponent<SettingsButton>();

            toggle = GetComponent<Toggle>();

            // Listeners are added only in Start, so pushing the stored value into either control
            // here does not call back into SetConsent.
            if (checker != null)
            {
                checker.IsOn = HasConsent;
            }
            else
            {
                toggle.isOn = HasConsent;
            }
        }

        public bool HasConsent
        {
            // A missing key reads as consent; any stored number other than 1 reads as false.
            get => PlayerPrefs.GetInt(CONSENT_KEY, 1) == 1;
            set => PlayerPrefs.SetInt(CONSENT_KEY, value ? 1 : 0);
        }

        private void Start()
        {
            if (checker != null)
            {
                checker.onValueChanged += SetConsent;
            }
            else
            {
                toggle.onValueChanged.AddListener(SetConsent);
            }
        }

        private void OnDestroy()
        {
            if (checker != null)
            {
                checker.onValueChanged -= SetConsent;
            }
            else
            {
                toggle.onValueChanged.RemoveListener(SetConsent);
            }
        }

        public void SetConsent(bool consent)
        {
            HasConsent = consent;
            HAds.SetConsent(consent);
        }
    }
}
