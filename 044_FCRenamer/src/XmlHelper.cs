/*
 * Loads an XML file by path into either an XDocument or an XmlDocument. Both methods open the file
 * read-only through Delimon's File and dispose the stream once the document has been parsed.
 */
namespace FCRenamer
{
    using System.Xml;
    using Delimon.Win32.IO;
    using System.Xml.Linq;

    public class XmlHelper
    {
        /// <summary>
        /// Opens the existing file read-only; a missing path throws.
        /// </summary>
        public static XDocument LoadDocByPath(string pathToFile)
        {
            using (var stream = File.Open(pathToFile, FileMode.Open, FileAccess.Read))
            {
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// Opens the file the same way as LoadDocByPath, but returns a DOM XmlDocument.
        /// </summary>
        public static XmlDocument LoadXmlDocumentByPath(string pathToFile)
        {
            using (var stream = File.Open(pathToFile, FileMode.Open, FileAccess.Read))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(stream);
                return doc;
            }
        }
    }
}
