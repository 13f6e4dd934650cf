/*
 * Builds ZPED request documents and writes them as Edpfr XML. CreateUlDocument and
 * CreateIpDocument run the same steps: build a file name from Rns, Ypfr, the current date and a
 * new GUID; choose the output path; read operator details from an XML file; wrap them with the
 * supervisor and insurant in a Zped; and pass it to CreateZpedDocument. Both return the written
 * path on success and the exception message on any failure, so the one returned string is either a
 * path or an error text.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using Delimon.Win32.IO;
using DocumentXmlDesc.PfrDocInfo.Common;
using DocumentXmlDesc.PfrDocInfo.Zped;
using File = System.IO.File;
using FileMode = System.IO.FileMode;
using Path = System.IO.Path;
using PFR_EmplHistoryView.Model.DataDesc;
using PFR_EmplHistoryView.Service;
using static DocumentXmlDesc.OperatorInfo;
namespace PFR_EmplHistoryView.Model.DocProxy
{
    public static class ZpedDocProxy
    {
        /// <summary>
        /// Создается документ
        /// </summary>
        /// <param name="documentInfo"></param>
        /// <param name="superInfo"></param>
        /// <param name="pathToOperatorFile"></param>
        /// <returns></returns>
        public static string CreateUlDocument(Insurant documentInfo, Supervisor superInfo, string pathToOperatorFile)
        {
            try
            {
                // Запоняем документ
                Guid guidDocument = Guid.NewGuid();
                // The same GUID names the file and is passed on as the document identifier in
                // ServiceInformation.
                string fileName = string.Format("ПФР_{0}_{1}_ЗПЭД_{2:yyyyMMdd}_{3}.xml",
                SenderOrganizationParametrs.Rns,
                SenderOrganizationParametrs.Ypfr.Replace("-", ""),
                DateTime.Now,
                guidDocument);

                // If PathToFileToSave names an existing file, that file is overwritten and the
                // generated name is unused. Otherwise the setting is treated as a directory and
                // the generated name is appended.
                string resultPath = File.Exists(InputParametrs.PathToFileToSave) ? InputParametrs.PathToFileToSave :
                    Delimon.Win32.IO.Path.Combine(InputParametrs.PathToFileToSave, fileName);

                // Throws if the operator file is missing or does not deserialize; the catch below
                // turns that into the returned message.
                var operatorInfo = CreteInfoAboutOperator(pathToOperatorFile);

                Zped document = new Zped
                {
                    Operator = operatorInfo,
                    Supervisor = superInfo,
                    Insurant = documentInfo
                };

                // Запиь документа

                if (!CreateZpedDocument(document, resultPath, guidDocument))
                    throw new System.IO.IOException("Не удалось записать документ: " + resultPath);
                return resultPath;
            }
            catch (Exception ex)
            {
                // Any exception ends here, including a missing operator file, a null Ypfr or the
                // IOException raised when CreateZpedDocument returns false. Its message is
                // returned in place of a path.
                return ex.Message;
            }
        }

        /// <summary>
        /// Same steps and results as CreateUlDocument; only the method name differs.
        /// </summary>
        public static string CreateIpDocument(Insurant documentInfo, Supervisor superInfo, string pathToOperatorFile)
        {
            try
            {
                // Запоняем документ
                Guid guidDocument = Guid.NewGuid();
                string fileName = string.Format("ПФР_{0}_{1}_ЗПЭД_{2:yyyyMMdd}_{3}.xml",
                SenderOrganizationParametrs.Rns,
                SenderOrganizationParametrs.Ypfr.Replace("-", ""),
                DateTime.Now,
                guidDocument);

                string resultPath = File.Exists(InputParametrs.PathToFileToSave) ? InputParametrs.PathToFileToSave :
                    Delimon.Win32.IO.Path.Combine(InputParametrs.PathToFileToSave, fileName);

                var operatorInfo = CreteInfoAboutOperator(pathToOperatorFile);

                Zped document = new Zped
                {
                    Operator = operatorInfo,
                    Supervisor = superInfo,
                    Insurant = documentInfo
                };

                // Записываем документ

                if (!CreateZpedDocument(document, resultPath, guidDocument))
                    throw new System.IO.IOException("Не удалось записать документ: " + resultPath);
                return resultPath;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Получаем информацию об операторе
        /// </summary>
        /// <param name="pathToDocument"></param>
        /// <returns></returns>
        public static Operator CreteInfoAboutOperator(string pathToDocument)
        {
            PFROperator op;
            XmlSerializer serializer = new XmlSerializer(typeof(PFROperator));

            using (System.IO.Stream reader = new System.IO.FileStream(pathToDocument, System.IO.FileMode.Open))
            {
                op = (PFROperator)serializer.Deserialize(reader);
            }

            Operator result = new Operator
            {
                ShortName = op.NameShort,
                GetNumber = op.regNumber,
                Inn = op.Inn,
                Kpp = op.Kpp
            };

            return result;
        }
        /// <summary>
        /// Создание документа
        /// </summary>
        /// <param name="documentInfo"></param>
        /// <param name="resultPath"></param>
        /// <param name="idDocument"></param>
        /// <returns></returns>
        public static bool CreateZpedDocument(Zped documentInfo, string resultPath, Guid idDocument)
        {

            try
            {
                ///
                /// готовим документ к сериализации....
                ///

                Edpfr edpfrDocument = new Edpfr
                {
                    Document = documentInfo,
                    ServiceInformation = new ServiceInformation
                    {
                        DataTime = DateTime.Now.ToString("s"),
                        Guid = idDocument.ToString()
                    }
                };
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                namespaces.Add("УТ2", "http://пф.рф/УТ/2017-08-21");
                // The ЭДО namespace URI here differs from the one used by the UPUP serializers.
                namespaces.Add("ЭДО", "http://пф.рф/ВС/ЭДО/типы/2019-09-27");
                namespaces.Add("АФ5", "http://пф.рф/АФ/2018-12-07");

                ///
                /// Сериализуем и записываем получившийся XML в нужный файл
                ///
                XmlSerializer serializer = new XmlSerializer(typeof(Edpfr));
                using (var s = new FileStream(resultPath, FileMode.Create))
                {
                    var settings = new XmlWriterSettings
                    {
                        Indent = true,
                        OmitXmlDeclaration = false,
                        Encoding = Encoding.UTF8
                    };
                    using (var w = XmlWriter.Create(s, settings))
                    {
                        serializer.Serialize(w, edpfrDocument, namespaces);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }

        }
    }
}
