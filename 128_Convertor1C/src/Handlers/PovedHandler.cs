/*
 * Loads an XML document from a stream and writes an edited copy into the file at filePath. The
 * edits replace the software name and version in every systemInfo element and stamp the body
 * element with a namespaced Id taken from the insurer registration number. The file is opened
 * before the stream is parsed and truncated only after every edit has run, so its existing content
 * stays unchanged if loading or editing throws.
 */
using System.IO;
using Convertor1C.Helpers;
using Delimon.Win32.IO;
using System;
using System.Xml;
using File = Delimon.Win32.IO.File;
using FileMode = Delimon.Win32.IO.FileMode;
using FileAccess = Delimon.Win32.IO.FileAccess;
using FileStream = System.IO.FileStream;

namespace Convertor1C.Handlers
{
    class PovedHandler
    {
        public void Processing(Stream stream, string filePath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With a null resolver, no external DTDs or entities are fetched while loading.
            xmlDocument.XmlResolver = null;

            using (FileStream fs = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // The document is read from the stream, not from the opened file; the file serves
                // only as the output target.
                xmlDocument.Load(stream);

                XmlElement rootNode = xmlDocument.DocumentElement;

                if (rootNode == null)
                {
                    throw new Exception("Не удалось загрузить документ " + filePath);
                }

                string insurerRegNumber = rootNode.GetElementsByTagName("insurerRegNumber").Item(0)?.InnerText;

                // Falls back to regNumFund when insurerRegNumber is absent or empty. If both are
                // missing, the value stays null.
                if (string.IsNullOrEmpty(insurerRegNumber))
                {
                    insurerRegNumber = rootNode.GetElementsByTagName("regNumFund").Item(0)?.InnerText;
                }

                AddToBody(rootNode);
                ReplaceSoftInfo(insurerRegNumber, rootNode);

                // The file is truncated before saving so that a shorter document leaves none of
                // the old content behind.
                fs.SetLength(0);
                xmlDocument.Save(fs);
            }
        }

        private void AddToBody(XmlElement root)
        {
            // Every systemInfo element anywhere below the root has its software and
            // softwareVersion children overwritten; its other children are left alone.
            foreach (var systemInfoNode in root.GetElementsByTagName("systemInfo"))
            {
                foreach (XmlElement nodeElem in (XmlElement)systemInfoNode)
                {
                    switch (nodeElem.Name)
                    {
                        case "software":
                            nodeElem.InnerText = Convertor1C.Software;
                            break;
                        case "softwareVersion":
                            nodeElem.InnerText = Convertor1C.SoftVersion;
                            break;
                    }
                }
            }
        }

        private void ReplaceSoftInfo(string insurerRegNumber, XmlElement root)
        {
            foreach (XmlElement nodeElem in root)
            {
                // Contains matches on the qualified name, so only a body element written with the
                // s prefix is found.
                if (nodeElem.Name.Contains("s:Body"))
                {
                    nodeElem.SetAttribute("xmlns:wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
                    // Sets the Id attribute in the wsu namespace declared on the line above,
                    // holding the registration number found earlier.
                    nodeElem.SetAttribute("Id", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd", insurerRegNumber);
                }
            }
        }
    }
}
