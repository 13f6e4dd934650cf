/*
 * Preloads a template by its code and returns a string.
 */
using FormatCheck4PX_Interfaces;

namespace RenbeTor
{
    public interface IMetaDataProviderCyrovel
    {
        string PreloadCyrovelTemplate(string code);
    }
}
