// Stand-ins for the HUF services (ads, configs, remote configs), not the SDKs: plain services with
// the members that the game's scripts call.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace HUF.Ads.API
{
    /// <summary>
    /// Keeps the consent handed to the ads and prints it.
    /// </summary>
    public static class HAds
    {
        public static bool? Consent { get; private set; }

        public static void SetConsent(bool consent)
        {
            Consent = consent;
            Console.WriteLine("[ads] consent " + consent);
        }
    }
}

namespace HUF.Utils.Configs.API
{
    public abstract class AbstractConfig : ScriptableObject
    {
        public virtual void ValidateConfig()
        {
        }
    }

    public static class HConfigs
    {
        public static T GetConfig<T>() where T : AbstractConfig => Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();
    }
}

namespace HUF.RemoteConfigsFirebase.Implementation
{
    public class FirebaseRemoteConfigsConfig : HUF.Utils.Configs.API.AbstractConfig
    {
        public bool EnableInEditor;
    }
}

namespace HUF.RemoteConfigs.API
{
    /// <summary>
    /// The server is a local JSON file of remote values named by the setting SUDOKU_REMOTE_CONFIG:
    /// present, Fetch completes and ApplyConfig overwrites the config's fields from it; absent, Fetch
    /// fails and configs keep their values.
    /// </summary>
    public static class HRemoteConfigs
    {
        private static string fetched;

        public static bool IsInitialized => true;

        public static event Action OnInitComplete;
        public static event Action OnFetchComplete;
        public static event Action OnFetchFail;

        public static void Fetch()
        {
            var path = Environment.GetEnvironmentVariable("SUDOKU_REMOTE_CONFIG");
            fetched = path != null && File.Exists(path) ? File.ReadAllText(path) : null;
            Console.WriteLine(fetched != null ? "[remote config] fetched " + path : "[remote config] fetch failed");
            (fetched != null ? OnFetchComplete : OnFetchFail)?.Invoke();
        }

        public static void ApplyConfig<T>(ref T config) where T : HUF.Utils.Configs.API.AbstractConfig
        {
            if (fetched != null)
            {
                JsonUtility.FromJsonOverwrite(fetched, config);
            }
        }
    }
}

namespace Services
{
    /// <summary>
    /// Stand-in for the analytics service: prints each event with its parameters and keeps it.
    /// </summary>
    public static class AnalyticsService
    {
        public static readonly System.Collections.Generic.List<System.Collections.Generic.IDictionary<string, object>> Events =
            new System.Collections.Generic.List<System.Collections.Generic.IDictionary<string, object>>();

        public static void LogEvent(System.Collections.Generic.IDictionary<string, object> parameters)
        {
            Events.Add(parameters);
            Console.WriteLine("[analytics] " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
