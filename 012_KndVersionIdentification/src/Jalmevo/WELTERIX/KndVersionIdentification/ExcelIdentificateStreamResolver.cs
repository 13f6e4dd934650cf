/*
 * Opens identificate_excel.xml beside the executing assembly as a read-only, read-shared stream,
 * which the caller must dispose.
 */
using System.IO;

namespace Jalmevo.WELTERIX.KndVersionIdentification
{
    public class ExcelIdentificateStreamResolver
    {
        private const string IdentificateFileName = "identificate_excel.xml";

        public static Stream GetIdentificateStream()
        {
            return new FileStream(ResourceGetter.Get(IdentificateFileName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }
    }
}
