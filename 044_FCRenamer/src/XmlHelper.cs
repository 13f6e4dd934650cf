namespace FCRenamer
{
    using System.Xml;
    using Delimon.Win32.IO;
    using System.Xml.Linq;

    public class XmlHelper
    {
        /// <summary>
        /// OpenOrCreate creates an empty file for a missing path. Loading that empty file then
        /// throws.
        /// </summary>
        public static XDocument LoadDocByPath(string pathToFile)
        {
            using (var stream = File.Open(pathToFile, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                return XDocument.Load(stream);
            }
        }

        public static XmlDocument LoadXmlDocumentByPath(string pathToFile)
        {
            using (var stream = File.Open(pathToFile, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(stream);
                return doc;
            }
        }
    }
}
