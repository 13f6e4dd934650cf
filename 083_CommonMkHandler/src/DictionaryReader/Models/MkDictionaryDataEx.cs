/*
 * A dictionary entry that holds a second code alongside Id and Name.
 */
using Common.MkHandler.DictionaryReader;

namespace Common.MkHandler.DictionaryReader.Models
{
    internal class MkDictionaryDataEx : MkDictionaryData
    {
        public string Id2 { get; set; }
    }
}
