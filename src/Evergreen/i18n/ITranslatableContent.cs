namespace Evergreen.i18n
{
    /// <summary>
    /// Content that shows the translation of a key.
    /// </summary>
    public interface ITranslatableContent
    {
        void UpdateTranslation(string key);

        bool IsUpToDate(string key);
    }
}
