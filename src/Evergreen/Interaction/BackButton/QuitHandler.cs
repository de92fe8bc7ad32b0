/*
 * A back-button handler that, on Android, sends the app task to the background through the current
 * Unity activity. On other platforms it does nothing.
 */
using UnityEngine;

namespace Evergreen.Interaction.BackButton
{
    public class QuitHandler : BackButtonHandler
    {
        private static void Quit()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                using AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                // Passing true moves the task back even when this activity is not the task root.
                currentActivity.Call<bool>("moveTaskToBack", true);
            }
        }

        protected override void HandleBackButtonClicked()
        {
            Quit();
        }
    }
}
