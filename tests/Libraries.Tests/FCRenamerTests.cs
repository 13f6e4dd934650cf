/*
 * Runs Renamer on one small report built in code, whose file name and ИдФайл carry the taxpayer's
 * INN and KPP. The stream overload must return a new name that carries the representative's INN
 * and KPP instead. It must also rewrite the body (program version, signer type, signer's name and
 * power-of-attorney data) while the taxpayer data stays. Other tests check the refusals for a
 * missing power of attorney and for an unrecognised file name, name generation from a dictionary
 * of template values, and the config-file overload that processes listed files and writes a
 * per-file log in code page 1251.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FCRenamer;
using FCRenamer.Abstractions;
using RenamerInfo = FCRenamer.Abstractions.RenamerInfo;
using NUnit.Framework;

namespace Libraries.Tests
{
    /// <summary>
    /// The renamer over the metadata that 044 ships beside its assembly (form 1151100, version 5.04).
    /// </summary>
    public class FCRenamerTests
    {
        /// <summary>
        /// Guid1 ends both the old and the new name, so the unique part of the file id survives the
        /// rename.
        /// </summary>
        private const string Guid1 = "0f8fad5b-d9cb-469f-a165-70867728950e";
        /// <summary>
        /// The input name holds the taxpayer's INN and KPP run together; NewName differs only
        /// there, holding 7702000000 and 770201001 from Representative.
        /// </summary>
        private const string FileName = "NO_NDFL6.2_7701_7701_7701234567770101001_20240425_" + Guid1 + ".xml";
        private const string NewName = "NO_NDFL6.2_7701_7701_7702000000770201001_20240425_" + Guid1;
        /// <summary>
        /// Temporary folder for the config-file test, made fresh in each SetUp and deleted in
        /// TearDown.
        /// </summary>
        private string _dir;

        /// <summary>
        /// ИдФайл is the file name without .xml, so name and body agree before renaming; ПрПодп is
        /// 1 here and the test expects 2 after rewriting.
        /// </summary>
        private static readonly string Report =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<Файл ИдФайл=\"" + Path.GetFileNameWithoutExtension(FileName) + "\" ВерсПрог=\"1C\" ВерсФорм=\"5.04\">" +
            "<Документ КНД=\"1151100\" ДатаДок=\"25.04.2024\" КодНО=\"7701\">" +
            "<СвНП><НПЮЛ НаимОрг=\"ООО Ромашка\" ИННЮЛ=\"7701234567\" КПП=\"770101001\" /></СвНП>" +
            "<Подписант ПрПодп=\"1\"><ФИО Фамилия=\"Иванов\" Имя=\"Иван\" Отчество=\"Иванович\" /></Подписант>" +
            "</Документ></Файл>";

        /// <summary>
        /// The file name is a parameter because the same content under another name is refused, as
        /// FileOfAnUnknownFormIsNotSupported shows.
        /// </summary>
        private static RenamerInfo Representative(string fileName) => new RenamerInfo
        {
            Surname = "Петров", Name = "Пётр", Patronymic = "Петрович", INN = "7702000000", KPP = "770201001",
            OrganizationName = "ООО Представитель", DataPOA = "Доверенность № 7 от 01.04.2024", FileName = fileName
        };

        [SetUp]
        public void SetUp()
        {
            // The host registers the code pages at its start, as 119 does.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _dir = Path.Combine(Path.GetTempPath(), "fcrenamer-" + Guid.NewGuid());
            Directory.CreateDirectory(_dir);
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(_dir, true);
            // The config-file overload writes the renamed file into the system temp folder rather
            // than _dir, so that file is removed separately.
            File.Delete(Path.Combine(Path.GetTempPath(), NewName + ".xml"));
        }

        [Test]
        public void ReportIsRenamedAndRewrittenForTheRepresentative()
        {
            var output = new MemoryStream();

            // The input stream is read and the rewritten XML goes to output; the result carries
            // the new name and whether the content changed.
            var result = new Renamer().Rename(new MemoryStream(Encoding.UTF8.GetBytes(Report)), output, Representative(FileName));

            Assert.AreEqual(NewName + ".xml", result.NewFileName);
            Assert.IsTrue(result.ContentModified);
            // The output is reloaded from its bytes, so attributes are compared rather than raw
            // text.
            var root = XDocument.Load(new MemoryStream(output.ToArray())).Root;
            Assert.AreEqual(NewName, (string)root.Attribute("ИдФайл"));
            Assert.AreEqual("FCRenamerApplication версия 1.0", (string)root.Attribute("ВерсПрог"));
            var signer = root.Element("Документ").Element("Подписант");
            Assert.AreEqual("2", (string)signer.Attribute("ПрПодп"));
            Assert.AreEqual(("Петров", "Пётр", "Петрович"),
                ((string)signer.Element("ФИО").Attribute("Фамилия"), (string)signer.Element("ФИО").Attribute("Имя"), (string)signer.Element("ФИО").Attribute("Отчество")));
            Assert.AreEqual("Доверенность № 7 от 01.04.2024", (string)signer.Element("СвПред").Attribute("НаимДок"));
            // The taxpayer's own INN is left as it was; only the header and the signer part
            // change.
            Assert.AreEqual("7701234567", (string)root.Element("Документ").Element("СвНП").Element("НПЮЛ").Attribute("ИННЮЛ"));
        }

        [Test]
        public void FormThatNeedsPowerOfAttorneyIsRefusedWithoutIt()
        {
            var info = Representative(FileName);
            // Same file and form with only DataPOA removed; this form needs a power-of-attorney
            // description, so Rename throws instead of writing output.
            info.DataPOA = null;

            Assert.Throws<IncorrectDataException>(() =>
                new Renamer().Rename(new MemoryStream(Encoding.UTF8.GetBytes(Report)), new MemoryStream(), info));
        }

        [Test]
        public void FileOfAnUnknownFormIsNotSupported()
        {
            // The same content under a name that does not match the form's pattern is refused, so
            // recognition depends on the file name.
            Assert.Throws<FormNotSupportedException>(() =>
                new Renamer().Rename(new MemoryStream(Encoding.UTF8.GetBytes(Report)), new MemoryStream(), Representative("report.xml")));
        }

        [Test]
        public void NameIsGeneratedFromTheFormTemplate()
        {
            // The keys A, K, O, DATE and N fill the template for form 1151100, and the result
            // equals NewName without its extension; an empty dictionary cannot fill it and is
            // refused.
            var name = new Renamer().GenerateName("1151100", new Dictionary<string, string>
            {
                ["A"] = "7701", ["K"] = "7701", ["O"] = "7702000000770201001", ["DATE"] = "20240425", ["N"] = Guid1
            });

            Assert.AreEqual(NewName, name);
            Assert.Throws<FormNotSupportedException>(() => new Renamer().GenerateName("1151100", new Dictionary<string, string>()));
        }

        [Test]
        public void ConfigFilesAreProcessedAndReported()
        {
            var report = Path.Combine(_dir, FileName);
            var unknown = Path.Combine(_dir, "report.xml");
            File.WriteAllText(report, Report);
            File.WriteAllText(unknown, Report);
            var config = Path.Combine(_dir, "config.xml");
            // The same report content is saved under the recognised name and under report.xml, and
            // both paths are listed under files in this order.
            new XDocument(new XElement("config",
                new XElement("info",
                    new XElement("surname", "Петров"), new XElement("name", "Пётр"), new XElement("patronymic", "Петрович"),
                    new XElement("inn", "7702000000"), new XElement("kpp", "770201001"),
                    new XElement("organization", "ООО Представитель"), new XElement("datapoa", "Доверенность № 7")),
                new XElement("files", new XElement("file", report), new XElement("file", unknown)))).Save(config);
            var result = Path.Combine(_dir, "result.txt");

            // Reads the config, processes each listed file in order and writes a log to result.
            new Renamer().Rename(config, result);

            var renamed = Path.Combine(Path.GetTempPath(), NewName + ".xml");
            // The log is read in code page 1251, which SetUp made available by registering the
            // provider.
            var lines = File.ReadAllLines(result, Encoding.GetEncoding(1251));
            // Each file gets a line "i/n" plus its quoted name, then one outcome line: for the
            // first file, success with the new full path; for report.xml, the refusal message
            // checked next. That makes four lines for two files.
            Assert.AreEqual(new[] { $"1/2\"{FileName}\"", $"Succeded:\"{renamed}\"", "2/2\"report.xml\"" }, lines.Take(3));
            StringAssert.StartsWith("Форма не может быть преобразована для отправки представителем:", lines[3]);
            Assert.AreEqual(4, lines.Length);
            Assert.AreEqual(NewName, (string)XDocument.Load(renamed).Root.Attribute("ИдФайл"));
        }
    }
}
