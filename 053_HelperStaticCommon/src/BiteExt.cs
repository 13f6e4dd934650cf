/*
 * Renders bytes as uppercase hex without separators: {0x0A,0xFF} gives "0AFF".
 */
namespace Helper.Static.Common;

public static class BiteExt
{
    public static string ConvertByteArrayToString(this byte[] inputArray)
    {
        return BitConverter.ToString(inputArray).Replace("-", "");
    }
}
