/*
 * Exposes a read-only PlayerPrefKey, named Key, for implementers to supply.
 */
namespace Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement
{
    public interface IPlayerPrefKeyAssociate
    {
        PlayerPrefKey Key { get; }
    }
}
