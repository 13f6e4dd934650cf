using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Convertor1C.Enums;
using Convertor1C.Helpers;
using Delimon.Win32.IO;
using File = Delimon.Win32.IO.File;
using FileMode = Delimon.Win32.IO.FileMode;
using FileAccess = Delimon.Win32.IO.FileAccess;
using FileStream = System.IO.FileStream;

namespace Convertor1C.Handlers
{
    /// <summary>
    /// The daily FSS registry (E_ file): a ROWSET whose attributes describe the document and whose
    /// ROW elements are passed through. The rowset attributes are checked as in the other registry
    /// formats, and the converter's software name and version are stamped into them.
    /// </summary>
    class ReestrFssHandler
    {
        public void Processing(Stream stream, string filePath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(stream);

            XmlElement rowSet = xmlDocument.DocumentElement;

            if (rowSet == null)
            {
                throw new Exception("Не удалось загрузить документ " + filePath);
            }

            // The check runs before the target file is opened, so incomplete input leaves no file.
            CheckDataCompleteness(rowSet);

            GetAttribute(rowSet, "software").Value = Convertor1C.Software;
            GetAttribute(rowSet, "version_software").Value = Convertor1C.SoftVersion;

            // FileMode.Create overwrites an earlier registry with the same counter.
            using (FileStream fs = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                xmlDocument.Save(fs);
            }
        }

        private static void CheckDataCompleteness(XmlElement rowSet)
        {
            if (!rowSet.ChildNodes.OfType<XmlElement>().Any(row => row.LocalName == "ROW"))
            {
                throw new Exception("В документе не хватает сведений. Отредактируйте документ в 1С и загрузите его снова");
            }

            StringBuilder errors = new StringBuilder();

            CheckAttribute(errors, rowSet, "version", RowsetAttrType.Version);
            CheckAttribute(errors, rowSet, "software", RowsetAttrType.Software);
            CheckAttribute(errors, rowSet, "version_software", RowsetAttrType.SoftVersion);
            CheckAttribute(errors, rowSet, "author", RowsetAttrType.Author);
            CheckAttribute(errors, rowSet, "phone", RowsetAttrType.Phone);
            CheckAttribute(errors, rowSet, "email", RowsetAttrType.Email);

            if (!string.IsNullOrEmpty(errors.ToString()))
            {
                throw new Exception($"В документе не хватает сведений. {errors}. Отредактируйте документ в 1С и загрузите его снова");
            }
        }

        private static void CheckAttribute(StringBuilder errors, XmlElement rowSet, string name, RowsetAttrType rowSetAttrType)
        {
            if (string.IsNullOrEmpty(GetAttribute(rowSet, name)?.Value))
            {
                errors.AppendRowSetAttrError(rowSetAttrType);
            }
        }

        /// <summary>
        /// Matches by local name, so the attribute may carry the rowset's prefix.
        /// </summary>
        private static XmlAttribute GetAttribute(XmlElement rowSet, string name)
        {
            return rowSet.Attributes.Cast<XmlAttribute>().FirstOrDefault(attribute => attribute.LocalName == name);
        }
    }
}
