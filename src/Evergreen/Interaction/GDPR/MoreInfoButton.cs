/*
 * Shows or hides a target object when the button is clicked and swaps the label between the "more"
 * and "less" translated texts. Start wires the click and sets the first label from the target's
 * active state. It also relabels on each language change until OnDestroy removes that static
 * subscription.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Evergreen.i18n;

namespace Evergreen.Interaction.GDPR
{
    public class MoreInfoButton : MonoBehaviour
    {
        [SerializeField]
        private TranslatableString moreInfoText = default;
        [SerializeField]
        private TranslatableString lessInfoText = default;
        [SerializeField]
        private TMP_Text text = default;
        [SerializeField]
        private Button myButton = default;
        [SerializeField]
        private GameObject target = default;

        protected void Start()
        {
            myButton.onClick.AddListener(Toggle);
            UpdateText();
            // The event is static, so it would keep calling a destroyed object without the removal
            // in OnDestroy.
            TranslationManager.OnLanguageChanged += UpdateText;
        }
        protected void OnDestroy()
        {
            TranslationManager.OnLanguageChanged -= UpdateText;
        }
        private void UpdateText()
        {
            // An active target means the details are showing, so the label offers "less".
            SetText(target.activeSelf ? lessInfoText.Data : moreInfoText.Data);
        }
        private void Toggle()
        {
            if (target.activeSelf)
            {
                target.SetActive(false);
                SetText(moreInfoText.Data);
            }
            else
            {
                target.SetActive(true);
                SetText(lessInfoText.Data);
            }
        }

        private void SetText(string newText)
        {
            text.text = newText;
        }
    }
}
