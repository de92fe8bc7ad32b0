/*
 * Exposes a read-only value of type T, named LoadedValue, to implementers.
 */
namespace Evergreen.Interaction.PlayerPrefStorageSys
{
    public interface ILoadedValueSource<T>
    {
        T LoadedValue { get; }
    }
}
