/*
 * Checks how ЗПЭД requests are written. Each test first opens the main window view model with an
 * organisation and the temporary export directory. It then calls the static proxy with a
 * policyholder, a supervisor and the operator file path, and reads back the XML that was written.
 * The proxy call is not given the directory, yet the file is expected there, so the order of these
 * two steps matters. One test also drives the request form's validation.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DocumentXmlDesc.PfrDocInfo.Common;
using DocumentXmlDesc.PfrDocInfo.Zped;
using NUnit.Framework;
using PFR_EmplHistoryView.Model.ControlsModel;
using PFR_EmplHistoryView.Model.DocProxy;
using PFR_EmplHistoryView.ViewModel.Window;

namespace Dialogs.Tests
{
    /// <summary>
    /// The single ЗПЭД request as the dialog joins it: its view model takes the host's parameters, then the proxy
    /// writes the request into the export directory.
    /// </summary>
    public class ZpedDocumentTests
    {
        private static readonly XNamespace Zped = "http://пф.рф/ЗПЭД/2020-02-11";
        private static readonly XNamespace Ut = "http://пф.рф/УТ/2017-08-21";
        private string _dir;
        private string _operatorFile;

        [SetUp]
        public void SetUp()
        {
            _dir = Path.Combine(Path.GetTempPath(), "ZpedDocumentTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            // The operator file is placed in the export directory itself, and its path is passed
            // to the proxy explicitly.
            _operatorFile = OperatorFile.Write(_dir);
        }

        [TearDown]
        public void TearDown() => Directory.Delete(_dir, true);

        /// <summary>
        /// Callers pass a ten-digit INN for a legal entity, a twelve-digit INN for a sole trader,
        /// or an empty one to test validation. All other organisation data stays fixed.
        /// </summary>
        private MainWindowViewModel OpenDialog(string inn)
        {
            var organization = new Organization
            {
                Inn = inn, Rns = "087-005-123456", Kpp = "770501001", ShortCompanyName = "ООО \"Ромашка\"",
                FullCompanyName = "Общество \"Ромашка\"", Fio = new Person { LastName = "Петров", FirstName = "Пётр" }
            };
            return new MainWindowViewModel(new StartupParametrs { OrganizationParametrs = organization, PathToExportDirectory = _dir });
        }

        [Test]
        public void CreateUlDocument_WritesTheLegalEntitysRequestIntoTheExportDirectory()
        {
            OpenDialog("7705000001");
            var insurant = new Insurant { PolicyholderUl = new Ul { RegNumber = "087-005-123456", Inn = "7705000001", Kpp = "770501001", Name = "Общество \"Ромашка\"" } };
            var supervisor = new Supervisor { Fio = new Fio { LastName = "Петров", FirstName = "Пётр" }, Position = "Директор" };

            // Returns the written file's path. The missing-file test shows the same string carries
            // the error text when writing fails.
            var path = ZpedDocProxy.CreateUlDocument(insurant, supervisor, _operatorFile);

            Assert.That(Path.GetDirectoryName(path), Is.EqualTo(_dir));
            StringAssert.StartsWith("ПФР_087-005-123456_087005_ЗПЭД_" + DateTime.Now.ToString("yyyyMMdd") + "_", Path.GetFileName(path));
            var root = XDocument.Load(path).Root;
            Assert.That(root.Name, Is.EqualTo(Zped + "ЭДПФР"));
            var zped = root.Element(Zped + "ЗПЭД");
            Assert.That(zped.Element(Zped + "Страхователь").Element(Zped + "ЮЛ").Element(Ut + "ИНН").Value, Is.EqualTo("7705000001"));
            Assert.That(zped.Element(Zped + "Оператор").Element(Ut + "РегНомер").Value, Is.EqualTo("087-001-000001"));
            Assert.That(zped.Element(Zped + "ПредставительСотрудник").Element(Ut + "Должность").Value, Is.EqualTo("Директор"));
            var guid = root.Element(Zped + "СлужебнаяИнформация").Elements().First(q => q.Name.LocalName == "GUID").Value;
            // The file name must end with the GUID from the service information, which ties the
            // file to its content.
            StringAssert.EndsWith("_" + guid + ".xml", path);
        }

        [Test]
        public void CreateIpDocument_WritesTheSoleTradersRequest()
        {
            OpenDialog("770500000012");
            // A patronymic of a single space is expected to be dropped, leaving no Отчество
            // element under ФИО.
            var fio = new Fio { LastName = "Иванов", FirstName = "Иван", Patronymic = " " };
            var insurant = new Insurant { PolicyholderIp = new Ip { RegNumber = "087-005-123456", Inn = "770500000012", Snils = "112-233-445 95", Fio = fio } };

            var path = ZpedDocProxy.CreateIpDocument(insurant, new Supervisor { Fio = fio }, _operatorFile);

            var ip = XDocument.Load(path).Root.Element(Zped + "ЗПЭД").Element(Zped + "Страхователь").Element(Zped + "ИП");
            Assert.That(ip.Element(Ut + "СНИЛС").Value, Is.EqualTo("112-233-445 95"));
            Assert.That(ip.Element(Ut + "ФИО").Element(Ut + "Фамилия").Value, Is.EqualTo("Иванов"));
            Assert.That(ip.Element(Ut + "ФИО").Element(Ut + "Отчество"), Is.Null);
        }

        [Test]
        public void CreateUlDocument_WithoutTheOperatorFile_GivesTheErrorTextAndWritesNothing()
        {
            OpenDialog("7705000001");
            // A path under a folder that does not exist, so the operator file cannot be read.
            var missing = Path.Combine(_dir, "absent", "OperatorInfo.xml");

            var result = ZpedDocProxy.CreateUlDocument(new Insurant { PolicyholderUl = new Ul { Inn = "7705000001" } }, new Supervisor(), missing);

            StringAssert.Contains(missing, result);
            // The operator file lies in this folder too but does not match the pattern, so any
            // match would be a written request.
            Assert.That(Directory.GetFiles(_dir, "*ЗПЭД*"), Is.Empty);
        }

        [Test]
        public void RequestForm_WithoutInn_GivesTheInnErrorAndRefusesTheRequest()
        {
            // The form is cast to the appender model to reach its validation members. An empty INN
            // is meant to fail validation.
            var form = (EdoAppenderModel)OpenDialog("").Form;
            form.RespPostInfo = "Директор";

            Assert.That(form.CheckAllParametrs(), Is.False);
            // The indexer takes a property name and returns its error. Here the expected error
            // text is the name itself.
            Assert.That(form["Inn"], Is.EqualTo("Inn"));
            Assert.That(form.RequiredFieldsVisbility, Is.True);

            // Setting the INN alone must clear the failure, since the position set above and the
            // organisation data are otherwise enough.
            form.Inn = "7705000001";
            Assert.That(form.CheckAllParametrs(), Is.True);
        }
    }
}
