/*
 * Opens the serialized URL with Application.OpenURL when OpenBrowser is called.
 */
using UnityEngine;

namespace Evergreen.Interaction
{
    public class LinkButton : MonoBehaviour
    {
        [SerializeField]
        private string redirectUrl;
        public void OpenBrowser()
        {
            Application.OpenURL(redirectUrl);
        }
    }
}
