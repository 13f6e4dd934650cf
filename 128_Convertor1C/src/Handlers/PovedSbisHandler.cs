using System;
using System.IO;
using System.Xml;
using Delimon.Win32.IO;
using File = Delimon.Win32.IO.File;
using FileMode = Delimon.Win32.IO.FileMode;
using FileAccess = Delimon.Win32.IO.FileAccess;
using FileStream = System.IO.FileStream;

namespace Convertor1C.Handlers
{
    /// <summary>
    /// A POVED document written by СБИС: its SOAP envelope and elements may carry other prefixes
    /// than "s", so the body and the software info are found by namespace and local name. Like
    /// PovedHandler it stamps the converter's software info and sets the insurer's registration
    /// number as the body's wsu:Id.
    /// </summary>
    class PovedSbisHandler
    {
        private const string SoapEnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        public void Processing(Stream stream, string filePath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(stream);

            XmlElement rootNode = xmlDocument.DocumentElement;

            if (rootNode == null)
            {
                throw new Exception("Не удалось загрузить документ " + filePath);
            }

            string insurerRegNumber = FirstText(rootNode, "insurerRegNumber");

            if (string.IsNullOrEmpty(insurerRegNumber))
            {
                insurerRegNumber = FirstText(rootNode, "regNumFund");
            }

            foreach (XmlElement software in rootNode.GetElementsByTagName("software", "*"))
            {
                software.InnerText = Convertor1C.Software;
            }

            foreach (XmlElement softwareVersion in rootNode.GetElementsByTagName("softwareVersion", "*"))
            {
                softwareVersion.InnerText = Convertor1C.SoftVersion;
            }

            foreach (XmlElement body in rootNode.GetElementsByTagName("Body", SoapEnvelopeNamespace))
            {
                body.SetAttribute("xmlns:wsu", WsuNamespace);
                body.SetAttribute("Id", WsuNamespace, insurerRegNumber);
            }

            using (FileStream fs = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                xmlDocument.Save(fs);
            }
        }

        private static string FirstText(XmlElement root, string localName)
        {
            return root.GetElementsByTagName(localName, "*").Item(0)?.InnerText;
        }
    }
}
