/*
 * Maps a file name to a (knd, version) pair using rules read from filename_identificate.xml, which
 * sits beside the executing assembly. GetInstance hands out one shared instance. On first use, its
 * Descriptor property deserializes that XML into the documents classes and keeps the result.
 * GetKndVersion walks the documents and their filename rules in file order. It returns the pair of
 * the first document that has a prefix or regex rule fitting the name, and null when none fits.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Jalmevo.WELTERIX.KndVersionIdentification
{
    public class FileNameIdentificateManager
    {
        private         documents            _descriptor;
        private static  FileNameIdentificateManager _instance;
        private const string                 ConfigurationFileName = "filename_identificate.xml";

        /// <summary>
        /// The constructor is protected, so instances come from GetInstance or from a subclass,
        /// which can override GetFilenameIdentificateDescriptor to supply rules from elsewhere.
        /// </summary>
        protected FileNameIdentificateManager()
        {
        }

        public static FileNameIdentificateManager GetInstance()
        {
            return _instance ?? (_instance = new FileNameIdentificateManager());
        }

        private documents Descriptor
        {
            // Only a non-null result is cached, so while the file is missing every access checks
            // File.Exists again and GetKndVersion keeps returning null.
            get { return _descriptor ?? (_descriptor = GetFilenameIdentificateDescriptor()); }
        }

        public Tuple<string, string> GetKndVersion(string fileName)
        {
            if (Descriptor == null)
            {
                return null;
            }

            foreach (documentsDocument knd in Descriptor.document)
            {
                foreach (documentsDocumentFilename filename in knd.filename)
                {
                    if (filename.type == documentsDocumentFilenameType.prefix)
                    {
                        // A prefix "ABC" matches "ABC_1.xml". Regex rules use IsMatch, so they
                        // match anywhere in the name unless the pattern is anchored.
                        if (fileName.StartsWith(filename.Value))
                        {
                            return new Tuple<string, string>(knd.knd, knd.version);
                        }
                    }
                    else if (filename.type == documentsDocumentFilenameType.regex)
                    {
                        // A new Regex is built for each rule on each call.
                        if (new Regex(filename.Value).IsMatch(fileName))
                        {
                            return new Tuple<string, string>(knd.knd, knd.version);
                        }
                    }
                }
            }

            return null;
        }

        protected virtual documents GetFilenameIdentificateDescriptor()
        {
            if (!File.Exists(ResourceGetter.Get(ConfigurationFileName)))
            {
                return null;
            }

            using (var fs = new FileStream(ResourceGetter.Get(ConfigurationFileName), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var xmlSerializer = new XmlSerializer(typeof (documents));
                return (documents) xmlSerializer.Deserialize(fs);
            }
        }
    }
}
