using DocumentXmlDesc.PfrDocInfo.Upup;

namespace PFR_EmplHistoryView.Model.DocProxy
{
    /// <summary>
    /// Writes a filled УПУП document: a new file, or over the file that was opened.
    /// </summary>
    internal interface ISerializerEdpfrUpup
    {
        void Serialize(Edpfr upup);
    }
}
