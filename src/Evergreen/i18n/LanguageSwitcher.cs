/*
 * Maps a dropdown option index to a language name and makes it current; an index past the array
 * throws.
 */
using UnityEngine;

namespace Evergreen.i18n
{
    public class LanguageSwitcher : MonoBehaviour
    {
        [SerializeField]
        private string[] languages = default;

        public void SwitchLanguage(int option)
        {
            TranslationManager.CurrentLanguage = languages[option];
        }
    }
}
