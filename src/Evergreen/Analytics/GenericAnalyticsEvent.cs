using System.Collections.Generic;
using Services;

namespace Evergreen.Analytics
{
    /// <summary>
    /// An event of named parameters, reported to the analytics service on each send.
    /// </summary>
    public class GenericAnalyticsEvent
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public GenericAnalyticsEvent Parameter(string name, object value)
        {
            parameters[name] = value;
            return this;
        }

        public void SendEvent()
        {
            AnalyticsService.LogEvent(new Dictionary<string, object>(parameters));
        }
    }
}
