/*
 * Rewinds streams when possible, reads a stream's whole content into a byte array, and tests
 * whether a stream starts as XML. Each reader here starts at the beginning for seekable streams
 * and at the current position otherwise.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml;

namespace Helper.Static.Common.Stream;

public static class StreamExt
{
    public static void SeekToBeginIfCan(this System.IO.Stream stream)
    {
        if(stream==null)return;
        if (!stream.CanSeek) return;
        if (stream.Position!=0) stream.Seek(0, SeekOrigin.Begin);
        return;
    }
    
    public static bool IsStreamXml(this System.IO.Stream stream)
    {
        try
        {
            // XmlReader.Create leaves the stream open by default, so the stream can still be
            // rewound after the reader is disposed; only the first node is checked, not the whole
            // document.
            stream.SeekToBeginIfCan();
            using (var xmlReader = XmlReader.Create(stream))
            {
                if (xmlReader.Read())
                {
                    stream.SeekToBeginIfCan();
                    return true;
                }
            }
        }
        catch
        {
            return false;
        }

        stream.SeekToBeginIfCan();
        return true;
    }

    public static byte[] GetBytesFromStream(this System.IO.Stream stream)
    {
        stream.SeekToBeginIfCan();
        // ToArray copies the full content regardless of Position.
        if (stream is MemoryStream streamMemory)
        {
            var reslut=streamMemory.ToArray();
            stream.SeekToBeginIfCan();
            return reslut;
        }

        byte[] buffer = new byte[4096];
        int index = 0;
        int read;
        while ((read = stream.Read(buffer, index, buffer.Length - index)) > 0)
        {
            index += read;
            // When the buffer is exactly full, one probe byte decides whether to double it. A
            // 4096-byte stream ends with no growth, while a 5000-byte stream grows to 8192 after
            // the 4097th byte and is trimmed to 5000 below.
            if (index == buffer.Length)
            {
                int more = stream.ReadByte();
                if (more != -1)
                {
                    var newBuffer = new byte[buffer.Length * 2];
                    Buffer.BlockCopy(buffer, 0, newBuffer, 0, buffer.Length);
                    Buffer.SetByte(newBuffer, index, (byte)more);
                    buffer = newBuffer;
                    index++;
                }
            }
        }

        byte[] result = buffer;
        if (buffer.Length != index)
        {
            result = new byte[index];
            Buffer.BlockCopy(buffer, 0, result, 0, index);
        }

        return result;
    }

    public static async Task<byte[]> GetBytesFromStreamWithOtherStream(this System.IO.Stream stream)
    {
        stream.SeekToBeginIfCan();
        // Copies from the start (if the source is seekable) to the end, leaving the source
        // positioned at its end.
        await using MemoryStream newMem = new();
        await stream.CopyToAsync(newMem);
        newMem.SeekToBeginIfCan();
       return newMem.ToArray();
    }
}
