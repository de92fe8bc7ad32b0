/*
 * Difficulty picker made of coloured slices and one label per level. A press on a slice sets the
 * difficulty and arms drag mode. While mouse button 0 stays down, entering other slices keeps
 * changing the difficulty, and Update disarms drag mode on release. Every change recolours the
 * slices, shows only the matching label with translated text, and raises onValueChanged. The label
 * text also refreshes on language changes, and the colours refresh on palette changes.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Sudoku;
using Evergreen.i18n;

public class DifficultyWidget : MonoBehaviour
{
    /// <summary>
    /// Raised on every assignment to Difficulty, even when the value is unchanged.
    /// </summary>
    public event System.Action<int> onValueChanged;

    [SerializeField]
    private List<Graphic> slices;

    [SerializeField]
    private List<GameObject> labels;

    public bool accumulative;

    private bool touchFlag = false;

    private int difficulty;

    /// <summary>
    /// The value must be a valid index into labels, and that label needs a Text component, because
    /// UpdateLabel reads labels[difficulty] directly.
    /// </summary>
    public int Difficulty
    {
        get
        {
            return difficulty;
        }

        set
        {
            difficulty = value;

            UpdateColors();

            for (int i = 0; i < labels.Count; i++)
            {
                labels[i].SetActive(i == value);

                UpdateLabel();
            }

            if (onValueChanged != null)
            {
                onValueChanged(value);
            }
        }
    }

    void UpdateColors()
    {
        for (int i = 0; i < slices.Count; i++)
        {
            // With accumulative set, every slice up to and including the chosen one is lit;
            // otherwise only the chosen slice is highlighted.
            if (!accumulative)
            {
                if (i == difficulty)
                {
                    slices[i].color = UIDesignHelper.ActiveUi;
                }
                else
                {
                    slices[i].color = UIDesignHelper.DisabledUi;
                }
            }
            else
            {
                if (i <= difficulty)
                {
                    slices[i].color = UIDesignHelper.ActiveUi;
                }
                else
                {
                    slices[i].color = UIDesignHelper.DisabledUi;
                }
            }
        }
    }

    public void OnSliceTouch(int sliceNumber)
    {
        Difficulty = sliceNumber;
        touchFlag = true;
    }

    public void OnSliceEnter(int sliceNumber)
    {
        if (touchFlag)
        {
            Difficulty = sliceNumber;
        }
    }

    void UpdateLabel()
    {
        labels[difficulty].GetComponent<Text>().text = UIController.Instance.GetDifficultyText(difficulty);
    }

    void OnEnable()
    {
        TranslationManager.OnLanguageChanged += UpdateLabel;
        UIDesignHelper.ColorsUpdated.AddListener(UpdateColors);

        // Fills the label at once, since language changes were not listened to while the widget
        // was disabled.
        UpdateLabel();
    }

    void OnDisable()
    {
        TranslationManager.OnLanguageChanged -= UpdateLabel;
        UIDesignHelper.ColorsUpdated.RemoveListener(UpdateColors);
    }

    /// <summary>
    /// Once button 0 is up, entering slices no longer changes the value until the next
    /// OnSliceTouch.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButton(0) == false)
        {
            touchFlag = false;
        }
    }
}
