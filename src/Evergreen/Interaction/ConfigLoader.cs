/*
 * Fetches remote configs, applies them to a list of config assets, then raises OnLoadingEnded.
 * Awake hooks HandleFetch to both fetch success and fetch failure. It then starts a fetch now, or
 * after remote-config initialization when that is not finished. HandleFetch first removes all
 * three subscriptions, so one fetch result runs it once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using HUF.Utils.Configs.API;
using HUF.RemoteConfigs.API;
using HUF.RemoteConfigsFirebase.Implementation;

namespace Evergreen.Interaction
{
    public class ConfigLoader : MonoBehaviour
    {
        public UnityEvent OnLoadingEnded;
        [SerializeField]
        private List<AbstractConfig> remotesToLoad = default;

        private void Awake()
        {
            HRemoteConfigs.OnFetchComplete += HandleFetch;
            // Failure takes the same path, so the configs are still applied and OnLoadingEnded
            // still fires.
            HRemoteConfigs.OnFetchFail += HandleFetch;
            if (!HRemoteConfigs.IsInitialized)
            {
                HRemoteConfigs.OnInitComplete += HRemoteConfigs.Fetch;
            }
            else
            {
                HRemoteConfigs.Fetch();
            }
        }


        private bool IsDisabledInEditor()
        {
            return !HConfigs.GetConfig<FirebaseRemoteConfigsConfig>().EnableInEditor;
        }

        private void HandleFetch()
        {
            HRemoteConfigs.OnInitComplete -= HRemoteConfigs.Fetch;
            HRemoteConfigs.OnFetchComplete -= HandleFetch;
            HRemoteConfigs.OnFetchFail -= HandleFetch;
            foreach (var remote in remotesToLoad)
            {
                // A foreach iteration variable can't be passed by ref, so it is copied to a local
                // first.
                var config = remote;
                HRemoteConfigs.ApplyConfig(ref config);
                config.ValidateConfig();
            }

            OnLoadingEnded.Invoke();
        }
    }
}
