/*
 * Writes an Edpfr document as indented UTF-8 XML with three fixed namespace prefixes, through two
 * ISerializerEdpfrUpup implementations. SerializerCreateEdpfrUpup treats its path as a directory
 * and stamps the document's ServiceInformation with the current time and a new GUID. It names the
 * file from Rns, Ypfr without hyphens, the date and that GUID, so SenderOrganizationParametrs must
 * be configured first. SerializerEditEdpfrUpup writes to its path as given and keeps the
 * ServiceInformation already in the document. Both overwrite an existing file and let any I/O or
 * serialization exception reach the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;
using DocumentXmlDesc.PfrDocInfo.Upup;
using PFR_EmplHistoryView.Model.DataDesc;

namespace PFR_EmplHistoryView.Model.DocProxy
{
    internal class SerializerCreateEdpfrUpup : ISerializerEdpfrUpup
    {
        private string PathToFile { get; }

        public SerializerCreateEdpfrUpup(string path)
        {
            PathToFile = path;
        }

        /// <summary>
        /// Replaces any ServiceInformation the caller had set on the document.
        /// </summary>
        public void Serialize(Edpfr upup)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("УТ2", "http://пф.рф/УТ/2017-08-21");
            namespaces.Add("ЭДО", "http://пф.рф/ВС/ЭДО/типы/2018-11-26");
            namespaces.Add("АФ5", "http://пф.рф/АФ/2018-12-07");

            XmlSerializer serializer = new XmlSerializer(typeof(Edpfr));

            // One timestamp and one GUID feed both ServiceInformation and the file name, so the
            // name and the content carry the same date and identifier.
            DateTime dateTemp = DateTime.Now;
            Guid guid =  Guid.NewGuid();

            // The "s" format gives a sortable date and time with no time zone offset.
            upup.ServiceInformation = new ServiceInformation()
            {
                 DataTime = dateTemp.ToString("s"),
                 Guid = guid.ToString()
            };
            // The date is written as eight digits, year then month then day. Hyphens are stripped
            // from Ypfr before it goes into the name.
            string nameFile = string.Format("ПФР_{0}_{1}_УПУП_{2:yyyyMMdd}_{3}.xml",
                SenderOrganizationParametrs.Rns,
                SenderOrganizationParametrs.Ypfr.Replace("-", ""),
                dateTemp,
                guid);
            using (var s = new FileStream(Path.Combine(PathToFile,nameFile), FileMode.Create))
            {
                var settings = new XmlWriterSettings
                {
                    Indent = true,
                    OmitXmlDeclaration = false,
                    Encoding = Encoding.UTF8
                };
                using (var w = XmlWriter.Create(s,
                    settings))
                {
                    serializer.Serialize(w, upup,namespaces);
                }
            }

        }
    }

    internal class SerializerEditEdpfrUpup : ISerializerEdpfrUpup
    {
        private string PathToFile { get; }

        public SerializerEditEdpfrUpup(string path)
        {
            PathToFile = path;
        }

        /// <summary>
        /// Writes to PathToFile as a full file path rather than a directory, so the file being
        /// edited is replaced in place.
        /// </summary>
        public void Serialize(Edpfr upup)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("УТ2", "http://пф.рф/УТ/2017-08-21");
            namespaces.Add("ЭДО", "http://пф.рф/ВС/ЭДО/типы/2018-11-26");
            namespaces.Add("АФ5", "http://пф.рф/АФ/2018-12-07");

            XmlSerializer serializer = new XmlSerializer(typeof(Edpfr));
            using (var s = new FileStream(PathToFile, FileMode.Create))
            {
                var settings = new XmlWriterSettings
                {
                    Indent = true,
                    OmitXmlDeclaration = false,
                    Encoding = Encoding.UTF8
                };
                using (var w = XmlWriter.Create(s,
                    settings))
                {
                    serializer.Serialize(w, upup, namespaces);
                }
            }

        }
    }
}
