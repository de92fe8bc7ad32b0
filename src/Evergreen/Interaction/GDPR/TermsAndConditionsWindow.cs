/*
 * Sets up the terms window for one of two modes. CURRENT shows the current text and a close
 * button; UPDATED shows the updated text and an accept button. It runs on enable and from
 * OnValidate, so inspector changes show up in the editor.
 */
using UnityEngine;
using TMPro;
using Evergreen.i18n;

namespace Evergreen.Interaction.GDPR
{
    public class TermsAndConditionsWindow : MonoBehaviour
    {
        private enum Mode
        {
            CURRENT,
            UPDATED
        }

        [SerializeField]
        private GameObject acceptButton = default;
        [SerializeField]
        private GameObject closeButton = default;
        [SerializeField]
        private Mode currentMode = Mode.UPDATED;
        [SerializeField]
        private TranslatableString currentGdprText = default;
        [SerializeField]
        private TranslatableString updatedGdprText = default;
        [SerializeField]
        private TMP_Text titleText = default;

        private void OnEnable()
        {
            UpdateConfig();
        }

        private void UpdateConfig()
        {
            switch (currentMode)
            {
                case Mode.CURRENT:
                    titleText.text = currentGdprText.Data;
                    break;
                case Mode.UPDATED:
                    titleText.text = updatedGdprText.Data;
                    break;
            }

            // Exactly one of the two buttons is active for either mode.
            acceptButton.SetActive(currentMode == Mode.UPDATED);
            closeButton.SetActive(currentMode == Mode.CURRENT);
        }

        private void OnValidate()
        {
            UpdateConfig();
        }
    }
}
