/*
 * Kinds of provider a document file comes from. Zip is the value Batch.TypeOfSource checks for.
 */
namespace OnlineMK.Models.Common.Enum
{
    public enum SourceFileProviderType
    {
        None = 0,
        Zip = 1,
        LocalNetworkFile = 2,
        GzipLocalNetworkFile = 3,
        HttpFile = 4,
        HttpGZip = 5,
        HttpZipFile = 6,
        MitaTro = 7
    }
}
