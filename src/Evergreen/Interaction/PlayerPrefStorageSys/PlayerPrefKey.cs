/*
 * Asset that names a single PlayerPrefs key string. It implements IPlayerPrefKeyAssociate
 * explicitly by returning itself.
 */
using UnityEngine;
using Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement;

namespace Evergreen.Interaction.PlayerPrefStorageSys
{
    [CreateAssetMenu(fileName = "X-PlayerPref", menuName = "Custom/Interaction/PlayerPrefFile")]
    public class PlayerPrefKey : ScriptableObject, IPlayerPrefKeyAssociate
    {
        PlayerPrefKey IPlayerPrefKeyAssociate.Key => this;
        [SerializeField]
        private string key;

        public string Key => key;
    }
}
