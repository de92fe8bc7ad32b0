using UnityEngine;

namespace Evergreen.Analytics
{
    /// <summary>
    /// Gives the value of an analytics event parameter from the state of its object.
    /// </summary>
    public abstract class AnalyticsEventParameterProvider : MonoBehaviour
    {
        public abstract object Value { get; }
    }
}
