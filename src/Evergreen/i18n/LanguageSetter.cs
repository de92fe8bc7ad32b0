/*
 * Sets the dropdown to the current language's index once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evergreen.i18n
{
    public class LanguageSetter : MonoBehaviour
    {
        [SerializeField]
        private Dropdown dropdown = default;

        private void Start()
        {
            dropdown.value = TranslationManager.GetLanguageIndex();
        }
    }
}
