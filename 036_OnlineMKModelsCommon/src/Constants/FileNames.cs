/*
 * Holds the fixed file name of the batch descriptor, batch_desc.json.
 */
namespace OnlineMK.Models.Common.Constants
{
    public static class FileNames
    {
        public static string BathDescFile => "batch_desc.json";
    }
}
