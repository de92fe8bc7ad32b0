/*
 * Opens the store page for this app. On Android the Play Store URL is built from
 * Application.identifier, and on iPhone from the serialized iOSAppID. Any other platform gets an
 * empty link, which is logged as an error and nothing opens.
 */
using UnityEngine;

namespace Evergreen.Rater
{
    public class StoreLinkDispatcher : MonoBehaviour
    {
        private const string ANDROID_LINK_TEMPLATE = "https://play.google.com/store/apps/details?id={0}";
        private const string IOS_LINK_TEMPLATE = "https://itunes.apple.com/us/app/id{0}";
        [SerializeField]
        private string iOSAppID;

        public void OpenRatingPage()
        {
            string link = BuildLink();

            if (string.IsNullOrEmpty(link))
            {
                Debug.LogErrorFormat("[StoreLinkDispatcher] Link is null or empty!");
                return;
            }

            Application.OpenURL(link);
        }

        private string BuildLink()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return string.Format(ANDROID_LINK_TEMPLATE, Application.identifier);
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // The template keeps the link non-empty even when iOSAppID is empty, so that case
                // is not logged.
                return string.Format(IOS_LINK_TEMPLATE, iOSAppID);
            }

            return string.Empty;
        }
    }
}
