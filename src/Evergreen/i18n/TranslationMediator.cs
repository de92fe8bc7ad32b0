using UnityEngine;

namespace Evergreen.i18n
{
    /// <summary>
    /// Holds the key of its object's translatable content and brings that content up to date when
    /// enabled and on every language change.
    /// </summary>
    [ExecuteInEditMode]
    public class TranslationMediator : MonoBehaviour
    {
        [SerializeField]
        private string key;

        private void OnEnable()
        {
            TranslationManager.OnTranslationsChanged += UpdateContent;
            UpdateContent();
        }

        private void OnDisable()
        {
            TranslationManager.OnTranslationsChanged -= UpdateContent;
        }

        private void UpdateContent()
        {
            var content = GetComponent<ITranslatableContent>();
            if (!content.IsUpToDate(key))
            {
                content.UpdateTranslation(key);
            }
        }
    }
}
