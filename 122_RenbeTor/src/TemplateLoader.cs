using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Reflection;

namespace RenbeTor
{
    /// <summary>
    /// Checks templates against the embedded XSD and deserializes them into Template objects.
    /// </summary>
    public class TemplateLoader
        : ILoader
    {
        /// <summary>
        /// Bound to the empty prefix in the parser context, so unprefixed elements are validated in
        /// this namespace even when the document does not declare it.
        /// </summary>
        private const string NAMESPACE_URI = "http://tempuri.org/ValidationSchema2010.xsd";
        /// <summary>
        /// Manifest resource name. It must match the embedded file's resource name, or
        /// GetManifestResourceStream returns null.
        /// </summary>
        private const string SCHEMA_PATH = "RenbeTor.TemplateSchema.xsd";
        private static readonly XmlSchemaSet s_SchemaSet;

        #region Работа с XSD
        /// <summary>
        /// Инициализация схемы xsd (статический конструктор)
        /// </summary>
        static TemplateLoader()
        {
            // Runs once per AppDomain. The compiled set is shared by every validating reader, and
            // an exception here leaves the type unusable.
            s_SchemaSet = new XmlSchemaSet();
            using (var xsdStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(SCHEMA_PATH))
            {
                // With a handler given, problems in the schema are reported to the callback
                // instead of being thrown.
                var schema = XmlSchema.Read(xsdStream, StaticValidationCallback);
                s_SchemaSet.Add(schema);
            }
            s_SchemaSet.Compile();
        }
        #endregion //Работа с XSD

        #region Реализация ILoader

        /// <summary>
        /// Проверка шаблона из файла XML на валидность по схеме xsd
        /// </summary>
        /// <param name="template">Путь к файла</param>
        /// <param name="validationErrors">Описание ошибок</param>
        /// <returns>Флаг успешности проверки</returns>
        public bool CanLoad(string template, out string validationErrors)
        {
            return CanLoadInternal(template, out validationErrors);
        }

        /// <summary>
        /// Проверка шаблона из потока на валидность по схеме xsd
        /// </summary>
        /// <param name="template">Поток</param>
        /// <param name="validationErrors">Описание ошибок</param>
        /// <returns>Флаг успешности проверки</returns>
        public bool CanLoad(Stream template, out string validationErrors)
        {
            return CanLoadInternal(template, out validationErrors);
        }

        /// <summary>
        /// Проверка шаблона из текстового потока на валидность по схеме xsd
        /// </summary>
        /// <param name="template">Текстовый поток</param>
        /// <param name="validationErrors">Описание ошибок</param>
        /// <returns>Флаг успешности проверки</returns>
        public bool CanLoad(TextReader template, out string validationErrors)
        {
            return CanLoadInternal(template, out validationErrors);
        }

        /// <summary>
        /// Проверка шаблона из поддерживаемого источника
        /// </summary>
        /// <param name="template">Источник</param>
        /// <param name="validationErrors">Описание ошибок</param>
        /// <returns>Флаг успешности проверки</returns>
        private bool CanLoadInternal(object template, out string validationErrors)
        {
            var settings = new XmlReaderSettings
            {
                ValidationType = ValidationType.Schema,
                Schemas = s_SchemaSet,
            };
            bool isValid = true;
            string errors = string.Empty;
            settings.ValidationEventHandler +=
                new System.Xml.Schema.ValidationEventHandler((sender, args) =>
                {
                    // Only errors mark the template invalid. Warnings leave it valid.
                    if (args.Severity == XmlSeverityType.Error)
                    {
                        isValid = false;
                        errors += args.Message + Environment.NewLine;
                    }
                });
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
            nsmgr.AddNamespace(string.Empty, NAMESPACE_URI);
            XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);
            
            XmlReader reader = null;
            try
            {
                if (template is string)
                    reader = XmlReader.Create((string)template, settings, context);
                else if (template is Stream)
                    reader = XmlReader.Create((Stream)template, settings, context);
                else if (template is TextReader)
                    reader = XmlReader.Create((TextReader)template, settings, context);
                if (reader == null)
                    throw new InvalidOperationException("неподдерживаемый тип: " + template.GetType());
                // Validation happens while reading, so the whole document must be read for all
                // errors to be raised.
                while (reader.Read())
                {
                }
            }
            finally
            {
                // With default settings, closing the reader does not close a caller's Stream or
                // TextReader. For a path, the reader owns the file.
                if (reader != null)
                    reader.Close();
            }
            validationErrors = errors;
            return isValid;
        }

        /// <summary>
        /// Обработчик ошибок проверки по xsd
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Информация об ошибке</param>
        private static void StaticValidationCallback(object sender, ValidationEventArgs e)
        {
        }

        /// <summary>
        /// Создание шаблона по источнику
        /// </summary>
        /// <param name="template">Источник шаблона</param>
        /// <returns>Созданный объект</returns>
        public Template Load(object template)
        {
            XmlReader reader = null;
            try
            {
                // Load does not validate. A Stream already read by CanLoad must be rewound before
                // it is passed here.
                if (template is string)
                    reader = XmlReader.Create(template as string);
                else if (template is Stream)
                    reader = XmlReader.Create(template as Stream);
                else if (template is TextReader)
                    reader = XmlReader.Create(template as TextReader);

                if (reader == null)
                    throw new InvalidOperationException("неподдерживаемый тип: " + template.GetType());

                return LoadByReader(reader);
            }
            finally
            {
                if(reader != null)
                    reader.Close();
            }
        }
        
        /// <summary>
        /// Внутренняя функция загрузки шаблона по XmlReader
        /// </summary>
        /// <param name="reader">Тип, описанный в правиле шаблона XML</param>
        /// <returns>Созданный шаблон</returns>
        private static Template LoadByReader(XmlReader reader)
        {
            var serializer = new XmlSerializer(typeof(Template));
            var template = (Template)serializer.Deserialize(reader);

            // Owner back-references are XmlIgnore and are set only here. Without this call, owner
            // chains such as OwnerTemplate stay null.
            template.UpdateInternalLinks();

            return template;
        }
        #endregion //Реализация ILoader
    }
}
