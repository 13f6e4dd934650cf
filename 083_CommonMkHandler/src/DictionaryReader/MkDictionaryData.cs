/*
 * Holds one dictionary entry: a code and its display name.
 */
namespace Common.MkHandler.DictionaryReader
{
    internal class MkDictionaryData
    {
        #region Models

        public string Id { get; set; }

        public string Name { get; set; }

        #endregion
    }
}
