/*
 * Number-pad button that reports its number string through onClick and draws three looks. Active
 * shows Background-coloured text on SelectCell, enabled shows grey text on Background, and
 * disabled shows the disabled text colour. Colours are reapplied whenever the UI palette changes
 * while the button is enabled.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Sudoku;

[RequireComponent(typeof(Text))]
public class NumberToggle : MonoBehaviour
{
    public string number;

    [SerializeField]
    private Text numberText;

    private Button button = null;

    public event System.Action<string> onClick;

    private Button Button
    {
        get
        {
            if (button != null)
            {
                return button;
            }
            else
            {
                return button = GetComponent<Button>();
            }
        }
    }

    public bool IsActive { get; private set; }

    void OnEnable()
    {
        UIDesignHelper.ColorsUpdated.AddListener(UpdateGraphics);
    }

    void OnDisable()
    {
        UIDesignHelper.ColorsUpdated.RemoveListener(UpdateGraphics);
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(number);
        }
    }

    /// <summary>
    /// Without a Button nothing changes; without numberText, interactivity is set but IsActive and
    /// the colours are not.
    /// </summary>
    public void Enable(bool enabled, bool active = false)
    {
        if (null == Button)
            return;

        Button.interactable = enabled;

        if (null == numberText)
            return;

        IsActive = active;
        UpdateGraphics();
    }

    void UpdateGraphics()
    {
        if (Button.interactable)
        {
            numberText.color = IsActive ? UIDesignHelper.Background : UIDesignHelper.NormalGrey;

            button.targetGraphic.color = IsActive ? UIDesignHelper.SelectCell : UIDesignHelper.Background;
        }
        else
        {
            // The disabled state recolours only the text; the button background keeps whatever
            // colour it last had.
            numberText.color = UIDesignHelper.DisabledUi;
        }
    }
}
