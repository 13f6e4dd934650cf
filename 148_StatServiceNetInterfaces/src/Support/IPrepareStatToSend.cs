/*
 * Turns a stream of collected stat data into a stream ready to send.
 */
using System.IO;

namespace StatService.Net.Interfaces.Support
{
    public interface IPrepareStatToSend
    {
        Stream PrepareStatInfoToSend (Stream collectedStatInfo);
    }
}
