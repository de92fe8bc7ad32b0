/*
 * Keeps a translated string in a serialized field for other components to read through Data.
 * UpdateTranslation stores TranslationManager.Text(key), and IsUpToDate compares the field with
 * that text.
 */
using UnityEngine;

namespace Evergreen.i18n
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(TranslationMediator))]
    public class TranslatableString : MonoBehaviour, ITranslatableContent
    {
        [SerializeField] private string data;
        public string Data => data;
        public void UpdateTranslation(string key)
        {
            data = TranslationManager.Text(key);
        }
        public bool IsUpToDate(string key)
        {
            return data == TranslationManager.Text(key);
        }
    }
}
