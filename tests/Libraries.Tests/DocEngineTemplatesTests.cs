/*
 * Builds a form template zip in a fresh forms folder and reads it through the zip-file and web
 * meta-info providers. It then checks template recognition on raw report bytes. The providers find
 * templates through static settings that SetUp replaces before each test. The web test also
 * changes those settings and the web provider's static root, so the tests share global state.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Jalmevo.WELTERIX.DocEngine;
using Jalmevo.WELTERIX.DocEngineProviders;
using NUnit.Framework;
using RalleTro.WELTERIX.DocEngine;
using RalleTro.WELTERIX.DocEngine.Transformation.TemplateRecognition;

namespace Libraries.Tests
{
    /// <summary>
    /// Form templates (zip files with MetaInfoCatalog.xml) in the forms folder of the engine's settings, read through
    /// 008's and 152's providers as the engine reads them, and the recognition of a report's template by 152.
    /// </summary>
    public class DocEngineTemplatesTests
    {
        /// <summary>
        /// Stored in the zip and expected back unchanged, so this constant is both the input and
        /// the expected value.
        /// </summary>
        private const string Properties = "<Properties><Form Knd=\"1151100\" /></Properties>";
        private string _forms;

        [SetUp]
        public void SetUp()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _forms = Path.Combine(Path.GetTempPath(), "forms-" + Guid.NewGuid());
            Directory.CreateDirectory(_forms);
            // The providers here take the forms folder from these static settings, not from a
            // constructor argument.
            DocEngineConfiguration.Settings = new DocEngineConfiguration { DefaultMetaInfoProviderFormsFolder = _forms };
            // The using declaration disposes the archive when SetUp ends, which finishes the zip
            // before the providers open it. The file name without its extension becomes the handle
            // the zip provider reports.
            using var zip = ZipFile.Open(Path.Combine(_forms, "ndfl6.zip"), ZipArchiveMode.Create);
            // The catalog maps each meta-info name to a file inside the zip. A name the catalog
            // lacks, such as Controls, reads as an empty string.
            Add(zip, "MetaInfoCatalog.xml",
                "<MetaInfoCatalog><MetaInfo><MetaInfoName>Properties</MetaInfoName><FileName>NO_prop.xml</FileName></MetaInfo>" +
                "<MetaInfo><MetaInfoName>Rules</MetaInfoName><FileName>rules.json</FileName></MetaInfo></MetaInfoCatalog>");
            Add(zip, "NO_prop.xml", Properties);
            Add(zip, "rules.json", "{\"rules\":[]}");
        }

        [TearDown]
        public void TearDown() => Directory.Delete(_forms, true);

        [Test]
        public void TemplateMetaInfoIsReadFromItsZip()
        {
            IMetaInfoProvider templates = new ZipFilesMetaInfoStreamProvider();

            Assert.AreEqual(Properties, templates.GetDocumentMetaInfo("ndfl6", "Properties"));
            Assert.AreEqual("{\"rules\":[]}", templates.GetDocumentMetaInfo("ndfl6", "Rules"));
            Assert.AreEqual("", templates.GetDocumentMetaInfo("ndfl6", "Controls"));
            CollectionAssert.AreEqual(new[] { "ndfl6" }, templates.GetAllTemplateHandles());
            CollectionAssert.AreEquivalent(new[] { "Properties", "Rules" }, templates.GetTemplateMetaInfoTypeHandles("ndfl6"));
            // An unknown template handle throws TemplateException instead of returning an empty
            // string.
            Assert.Throws<TemplateException>(() => templates.GetDocumentMetaInfo("rsv", "Properties"));
        }

        [Test]
        public void WebProviderReadsTemplatesUnderTheApplicationRoot()
        {
            // The web provider combines its static root with the relative folder name from the
            // settings. Its handles keep the .zip extension.
            WebMetaInfoProvider.AppRootPath = Path.GetDirectoryName(_forms);
            DocEngineConfiguration.Settings = new DocEngineConfiguration { DefaultMetaInfoProviderFormsFolder = Path.GetFileName(_forms) };

            var templates = new WebMetaInfoProvider();

            Assert.AreEqual(Properties, templates.GetDocumentMetaInfo("ndfl6.zip", "Properties"));
            Assert.Throws<TemplateException>(() => templates.GetDocumentMetaInfo("rsv.zip", "Properties"));
        }

        [Test]
        public void ReportFormAndVersionAreTakenFromItsBody()
        {
            var xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><Файл ИдФайл=\"x\" ВерсФорм=\"5.04\"><Документ КНД=\"1151100\" /></Файл>");

            TemplateRecognizer.GetTemplateNameAndVersion(xml, true, out var knd, out var version);
            TemplateRecognizer.GetTemplateNameAndVersion(Encoding.UTF8.GetBytes("<Отчет />"), true, out var unknownKnd, out var unknownVersion);

            // The form code comes from the КНД attribute of the Документ element, and the version
            // from the root's ВерсФорм attribute.
            Assert.AreEqual(("1151100", "5.04"), (knd, version));
            // A well-formed body without those attributes gives null for both values, while
            // malformed XML throws instead.
            Assert.IsNull(unknownKnd ?? unknownVersion);
            Assert.Throws<TemplateNotRecognizedException>(() => TemplateRecognizer.GetTemplateNameAndVersion(Encoding.UTF8.GetBytes("<Файл"), true, out _, out _));
        }

        private static void Add(ZipArchive zip, string name, string content)
        {
            // UTF8Encoding(false) writes no byte-order mark, so the entry holds exactly the given
            // text. Disposing the writer also closes the entry stream.
            using var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
            writer.Write(content);
        }
    }
}
