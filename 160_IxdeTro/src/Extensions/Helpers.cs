/*
 * Extension giving a copy of a byte array, or null for null.
 */
namespace IxdeTro.Extensions;

internal static class Helpers
{
    public static byte[]? CloneByteArray(this byte[]? src) => (byte[]?)src?.Clone();
}
