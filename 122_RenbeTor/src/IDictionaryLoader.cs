/*
 * Decides whether a dictionary id must be loaded, and packs or unpacks its bytes.
 */
namespace RenbeTor
{
    public interface IDictionaryLoader
    {
        bool MustBeLoaded(string id);
        byte[] Pack(byte[] sourceData);
        byte[] Unpack(byte[] compressedData);
    }
}
