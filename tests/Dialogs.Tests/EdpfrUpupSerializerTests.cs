/*
 * Writes the authorised-representative XML document through two serializers: one creates a new
 * file in the export directory, the other rewrites the file that was written. SetUp constructs a
 * main window view model from an organisation and the export directory and discards it. The test
 * therefore relies only on that constructor's side effects before any serializer runs. Each test
 * works in its own temporary folder, which TearDown deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DocumentXmlDesc.PfrDocInfo.Common;
using DocumentXmlDesc.PfrDocInfo.Upup;
using NUnit.Framework;
using PFR_EmplHistoryView.Model.DocProxy;
using PFR_EmplHistoryView.ViewModel.Window;

namespace Dialogs.Tests
{
    /// <summary>
    /// The УПУП (authorised representative) document written new into the export directory, and written again over
    /// the file it was opened from.
    /// </summary>
    public class EdpfrUpupSerializerTests
    {
        /// <summary>
        /// Namespaces of the document and of its shared types. Every element lookup below must
        /// combine one of them with the local name, or it finds nothing.
        /// </summary>
        private static readonly XNamespace Upup = "http://пф.рф/УПУП/2020-02-03";
        private static readonly XNamespace Ut = "http://пф.рф/УТ/2017-08-21";
        private string _dir;

        [SetUp]
        public void SetUp()
        {
            // A new GUID-named folder per test keeps the single-file checks below from seeing
            // files left by other runs.
            _dir = Path.Combine(Path.GetTempPath(), "EdpfrUpupSerializerTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            var organization = new Organization { Inn = "7705000001", Rns = "087-005-123456", Fio = new Person() };
            _ = new MainWindowViewModel(new StartupParametrs { OrganizationParametrs = organization, PathToExportDirectory = _dir });
        }

        [TearDown]
        public void TearDown() => Directory.Delete(_dir, true);

        /// <summary>
        /// Fills every section the asserts read. Only the representative's INN varies, so the
        /// rewritten file can be told apart from the first one.
        /// </summary>
        private static Edpfr Filled(string representativeInn) => new Edpfr
        {
            DocumentUpup = new Upup
            {
                Policyholder = new Policyholder { PolicyholderUl = new Ul { RegNumber = "087-005-123456", Inn = "7705000001", ShortName = "ООО \"Ромашка\"" } },
                AuthorizedRepresentative = new Representative { RepresentativeUl = new Ul { Inn = representativeInn, Name = "Общество \"Доверие\"" } },
                RepresentativeEmployee = new RepresentativeEmployee { Fio = new Fio { LastName = "Петров", FirstName = "Пётр" }, Position = "Директор" },
                ConfirmationAuthorityDocument = new ConfirmationAuthorityDocument { Name = "Доверенность", Number = "12", ActionStartDate = "2024-01-01" }
            }
        };

        [Test]
        public void Serialize_WritesTheFilledDocumentNewThenOverTheOpenedFile()
        {
            new SerializerCreateEdpfrUpup(_dir).Serialize(Filled("7705000002"));

            var path = Directory.GetFiles(_dir).Single();
            // The expected name starts with the registration number, then that number's first two
            // groups without dashes, the document kind and today's date. For 087-005-123456 the
            // second part is 087005.
            StringAssert.StartsWith("ПФР_087-005-123456_087005_УПУП_" + DateTime.Now.ToString("yyyyMMdd") + "_", Path.GetFileName(path));
            var root = XDocument.Load(path).Root;
            Assert.That(root.Name, Is.EqualTo(Upup + "ЭДПФР"));
            var upup = root.Element(Upup + "УПУП");
            Assert.That(upup.Element(Upup + "Страхователь").Element(Upup + "ЮЛ").Element(Ut + "РегНомер").Value, Is.EqualTo("087-005-123456"));
            Assert.That(upup.Element(Upup + "УполномоченныйПредставитель").Element(Upup + "ПредставительЮЛ").Element(Ut + "ИНН").Value, Is.EqualTo("7705000002"));
            Assert.That(upup.Element(Upup + "ДокументПодтверждающийПолномочия").Element(Upup + "Номер").Value, Is.EqualTo("12"));
            // The GUID element is matched by local name only, since its namespace is not fixed
            // here. The file name must end with this GUID.
            var guid = root.Element(Upup + "СлужебнаяИнформация").Elements().First(q => q.Name.LocalName == "GUID").Value;
            StringAssert.EndsWith("_" + guid + ".xml", path);

            var edited = Filled("7705000003");
            // The edited document reuses the first file's GUID and sets a new timestamp. The
            // rewrite must keep the single file and take both the new timestamp and the new
            // representative INN.
            edited.ServiceInformation = new ServiceInformation { Guid = guid, DataTime = "2024-01-02T10:00:00" };
            new SerializerEditEdpfrUpup(path).Serialize(edited);

            // Still exactly one file at the same path, so the edit serializer overwrote the file
            // rather than adding a second one.
            Assert.That(Directory.GetFiles(_dir), Is.EqualTo(new[] { path }));
            root = XDocument.Load(path).Root;
            Assert.That(root.Element(Upup + "УПУП").Element(Upup + "УполномоченныйПредставитель").Element(Upup + "ПредставительЮЛ").Element(Ut + "ИНН").Value, Is.EqualTo("7705000003"));
            Assert.That(root.Element(Upup + "СлужебнаяИнформация").Elements().First(q => q.Name.LocalName == "ДатаВремя").Value, Is.EqualTo("2024-01-02T10:00:00"));
        }
    }
}
