/*
 * Finds the template file for a form code, checks that its version date matches the report's, and
 * opens it for reading. The path comes from the metadata provider; the file is first loaded as XML
 * only to read the metaForm version attribute. Versions are dates in dd-MM-yyyy form, and a
 * missing file, missing version or unparsable date ends in FindTemplateException.
 */
using System.IO;
using System.Xml;

namespace RenbeTor
{
    internal class TemplateProvider
    {
        private readonly IMetaDataProviderCyrovel _providerCyrovel;

        public TemplateProvider(IMetaDataProviderCyrovel providerCyrovel)
        {
            _providerCyrovel = providerCyrovel;
        }

        /// <summary>
        /// выбирает правильный шаблон и открывает его для чтения
        /// </summary>
        /// <returns>поток с шаблоном</returns>
        public Stream GetTemplateStream(long code, string version)
        {
            // The code is passed to the provider as its decimal string, and the provider returns
            // the file path.
            string path = _providerCyrovel.PreloadCyrovelTemplate(code.ToString());

            //загрузим шапку и проверим версию
            if(!File.Exists(path))
            {
                throw new FindTemplateException("Отчет не проверен. Эта форма пока не поддерживается. Отправьте отчет как есть.");
            }
            var doc = new XmlDocument();
            // With XmlResolver set to null, external resources referenced by the template are not
            // resolved while loading.
            doc.XmlResolver = null;
            doc.LoadXml(File.ReadAllText(path));
            if (doc.DocumentElement != null)
            {
                string templateVersion = "";

                // The XPath searches the whole document, so the first metaForm element anywhere
                // that has a version attribute is used.
                if (doc.DocumentElement.SelectSingleNode("//metaForm/@version") == null)
                    throw new FindTemplateException("Проверка отчета не производилась. Полученный шаблон не имеет информации о версии.");
                
                templateVersion = doc.DocumentElement.SelectSingleNode("//metaForm/@version").Value;

                var templateDate = DateFromVersion(templateVersion);
                var templateDateString = templateDate.ToString("dd-MM-yyyy");
                var reportDate = DateFromVersion(version);
                // A report dated earlier than the template is rejected with the template date in
                // the message, a later one throws QuitWithoutCheckException, and only equal dates
                // go on to open the file.
                var dateCompareResult = System.DateTime.Compare(reportDate, templateDate);
                if (dateCompareResult < 0)
                    throw new FindTemplateException(string.Format("Проверка отчета не производилась. Отчет заполнен с использованием {0} версии xml-шаблона, актуальная версия {1}. Пожалуйста, проверьте актуальность xml-шаблонов в программе формирования отчетов. При необходимости обновите шаблоны форм и сформируйте отчет еще раз.", version, templateDateString));
                if (dateCompareResult > 0)
                    throw new QuitWithoutCheckException();
            }
            else
            {
                throw new FindTemplateException("Проверка отчета не производилась. Не найден подходящий xml-шаблон.");
            }

            // The stream is opened only on success, and the caller owns it and must dispose it.
            return File.OpenRead(path);
        }
        
        /// <summary>
        /// Parsing is exact, so any version string not in dd-MM-yyyy layout is reported as if no
        /// suitable template were found.
        /// </summary>
        private static System.DateTime DateFromVersion(string version)
        {
            System.DateTime date;
            if (!System.DateTime.TryParseExact(version, "dd-MM-yyyy", null, System.Globalization.DateTimeStyles.None, out date))
                throw new FindTemplateException("Проверка отчета не производилась. Не найден подходящий xml-шаблон.");
            return date;
        }
    }
}
