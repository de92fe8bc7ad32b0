/*
 * Shows the error count through a translatable format string and stays hidden when the
 * errors-limit setting is off.
 */
using UnityEngine;
using UnityEngine.UI;
using Evergreen.i18n;
using Sudoku;

public class ErrorsLimitWidget : ScreenDependancy
{
    [SerializeField]
    private Text text;

    [SerializeField]
    private TranslatableString templateString;

    private int currentErrors;

    void OnEnable()
    {
        TranslationManager.OnLanguageChanged += UpdateLabel;
    }

    void OnDisable()
    {
        TranslationManager.OnLanguageChanged -= UpdateLabel;
    }

    public override void UpdateVisibility()
    {
        base.UpdateVisibility();

        // Runs after the base screen check, so it can only hide the widget, never show it.
        if (Settings.ErrorsLimit == false)
        {
            gameObject.SetActive(false);
        }
    }

    public void Set(int errors)
    {
        currentErrors = errors;
        UpdateLabel();
    }

    void UpdateLabel()
    {
        // templateString.Data supplies the format, and {0} becomes the stored error count, so a
        // language change reformats the same number.
        text.text = string.Format(templateString.Data, currentErrors);
    }
}
