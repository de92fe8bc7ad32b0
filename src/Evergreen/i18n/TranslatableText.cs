/*
 * Writes translations into the required UI Text. Content calls GetComponent on every read and
 * write instead of caching it. IsUpToDate compares the shown text with
 * TranslationManager.Text(key).
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evergreen.i18n
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(TranslationMediator))]
    [RequireComponent(typeof(Text))]
    public class TranslatableText : MonoBehaviour, ITranslatableContent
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
            get => GetComponent<Text>().text;
            private set => GetComponent<Text>().text = value;
        }
    }
}
