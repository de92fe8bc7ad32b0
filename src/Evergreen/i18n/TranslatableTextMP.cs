/*
 * Writes translations into the required TextMeshProUGUI. Content calls GetComponent on every read
 * and write instead of caching it. IsUpToDate compares the shown text with
 * TranslationManager.Text(key).
 */
using UnityEngine;
using TMPro;

namespace Evergreen.i18n
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(TranslationMediator))]
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TranslatableTextMP : MonoBehaviour, ITranslatableContent
    {
        public bool IsUpToDate(string key)
        {
            return Content == TranslationManager.Text(key);
        }
        public void UpdateTranslation(string key)
        {
            Content = TranslationManager.Text(key);
        }
        public string Content
        {
            get => GetComponent<TextMeshProUGUI>().text;
            private set => GetComponent<TextMeshProUGUI>().text = value;
        }
    }
}
