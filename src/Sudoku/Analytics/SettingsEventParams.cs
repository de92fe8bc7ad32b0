/*
 * Reports the sibling SettingsButton's current state to analytics as "True" or "False".
 */
using Evergreen.Analytics;
using UnityEngine;

namespace Sudoku.Analytics
{
    [RequireComponent(typeof(SettingsButton))]
    public class SettingsEventParams : AnalyticsEventParameterProvider
    {
        public override object Value => GetComponent<SettingsButton>().IsOn.ToString();
    }
}
