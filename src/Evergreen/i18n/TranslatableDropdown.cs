/*
 * Fills a Dropdown's options from a translated string that separates options with semicolons.
 * UpdateTranslation parses the text and applies it. IsUpToDate compares the parsed list with the
 * current option texts, and GetParsedOptions joins the options back into one string. The
 * attributes make it run in edit mode as well.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Evergreen.i18n
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(TranslationMediator))]
    [RequireComponent(typeof(Dropdown))]
    public class TranslatableDropdown : MonoBehaviour, ITranslatableContent
    {
        private Dropdown dropdown;
        /// <summary>
        /// Fetched lazily and cached; it is fetched again once the cached reference reads as
        /// destroyed.
        /// </summary>
        private Dropdown Dropdown => dropdown ? dropdown : dropdown = GetComponent<Dropdown>();
        public void UpdateTranslation(string key)
        {
            UpdateOptions(TranslationManager.Text(key));
        }
        public bool IsUpToDate(string key)
        {
            // For "Easy;Hard" the list is [Easy, Hard]. A count mismatch or any differing text
            // returns false.
            List<string> tOptions = ParseOptions(TranslationManager.Text(key));

            if (tOptions.Count != Dropdown.options.Count) return false;

            for (int i = 0; i < Dropdown.options.Count; i++)
            {
                if (Dropdown.options[i].text != tOptions[i]) return false;
            }

            return true;
        }

        public void UpdateOptions(string optionsNonParsed)
        {
            UpdateOptions(ParseOptions(optionsNonParsed));
        }
        private void UpdateOptions(IReadOnlyCollection<string> options)
        {
            int i = 0;
            // Trims extra options so the count matches, e.g. from 5 to 3 options it removes
            // indices 3 and 4.
            if (Dropdown.options.Count > options.Count)
            {
                Dropdown.options.RemoveRange(options.Count, Dropdown.options.Count - options.Count);
            }
            foreach (string option in options)
            {
                // Existing OptionData objects are reused and only their text changes. For 2
                // existing options and 4 new ones, indices 0 and 1 are renamed and 2 and 3 are
                // added.
                if (i + 1 > Dropdown.options.Count)
                {
                    Dropdown.options.Add(new Dropdown.OptionData(option));
                }
                else
                {
                    Dropdown.options[i].text = option;
                }
                i++;
            }
            // Updates the caption to the newly set text of the selected option.
            Dropdown.RefreshShownValue();
        }

        private List<string> ParseOptions(string text)
        {
            // An empty string gives one empty option, and a trailing ';' adds an empty last
            // option.
            return Regex.Split(text, ";").ToList();
        }
        public string GetParsedOptions()
        {
            StringBuilder builder = new StringBuilder();
            foreach (Dropdown.OptionData option in Dropdown.options)
            {
                builder.Append(option.text);
                builder.Append(';');
            }
            // Drops the trailing separator. With zero options the builder is empty, and Remove(-1,
            // 1) throws.
            builder.Remove(builder.Length - 1, 1);
            return builder.ToString();
        }
    }
}
