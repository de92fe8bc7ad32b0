/*
 * Stores a personalized-ads consent flag in PlayerPrefs and passes it on to the ads API through
 * HAds.SetConsent. On Awake the required Toggle is set from the stored flag. The Toggle is then
 * subscribed so that each change stores the new value and passes it on, and the stored value is
 * passed on once.
 */
using UnityEngine;
using UnityEngine.UI;
using HUF.Ads.API;

namespace Evergreen.Interaction
{
    [RequireComponent(typeof(Toggle))]
    public class AdConsentMediator : MonoBehaviour
    {
        private const string CONSENT_KEY = "PersAdsConsent";
        public static bool HasConsent
        {
            // Defaults to 1 when nothing is stored, so consent reads as true until a 0 is saved.
            get => PlayerPrefs.GetInt(CONSENT_KEY, 1) == 1;
            set => PlayerPrefs.SetInt(CONSENT_KEY, value ? 1 : 0);
        }
        /// <summary>
        /// Re-sends the stored flag without changing it, so the ads API matches PlayerPrefs.
        /// </summary>
        public static void SetConsent()
        {
            PropagateConsent(HasConsent);
        }

        public void SetConsent(bool consent)
        {
            HasConsent = consent;
            PropagateConsent(consent);
        }



        private void Awake()
        {
            var toggle = GetComponent<Toggle>();

            toggle.isOn = HasConsent;
            toggle.onValueChanged.AddListener(SetConsent);
            PropagateConsent(HasConsent);
        }

        private static void PropagateConsent(bool consent) => HAds.SetConsent(consent);
    }
}
