/*
 * Checks that a report's form code and form version are recognised in two ways.
 * FileNameIdentificateManager works from the file name, and KndVersionIdentificateManager works
 * from the body bytes, for XML in windows-1251 and for text in code page 866. A name or body that
 * matches no rule gives null.
 */
using System;
using System.Text;
using Jalmevo.WELTERIX.KndVersionIdentification;
using NUnit.Framework;

namespace Libraries.Tests
{
    /// <summary>
    /// Identification of reports by the rule files that 012 ships beside its assembly.
    /// </summary>
    public class KndIdentificationTests
    {
        /// <summary>
        /// Code pages 1251 and 866, used to build the bodies, are not available in .NET Core until
        /// the provider is registered.
        /// </summary>
        [SetUp]
        public void SetUp() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [Test]
        public void ReportsAreIdentifiedByFileName()
        {
            var identification = FileNameIdentificateManager.GetInstance();

            // Returns a tuple of form code and version; a name that matches no rule returns null
            // rather than throwing.
            Assert.AreEqual(Tuple.Create("1151100", "5.04"), identification.GetKndVersion("NO_NDFL6.2_7701_7701_7701234567770101001_20240425_A1.xml"));
            Assert.AreEqual(Tuple.Create("1151001", "5.08"), identification.GetKndVersion("NO_NDS_7701_7701_7701234567770101001_20240425_B2.xml"));
            Assert.IsNull(identification.GetKndVersion("PFR_report.xml"));
        }

        [Test]
        public void ReportsAreIdentifiedByTheirBody()
        {
            var identification = KndVersionIdentificateManager.Instance;
            var xml = Encoding.GetEncoding(1251).GetBytes(
                "<?xml version=\"1.0\" encoding=\"windows-1251\"?><Файл ИдФайл=\"x\" ВерсФорм=\"5.04\"><Документ КНД=\"1151100\" /></Файл>");
            var txt = Encoding.GetEncoding(866).GetBytes("ИдФайл:x\r\nВерсФорм:5.01\r\nКНД:1151001\r\n");

            // The second argument says whether the bytes are XML (true) or "key:value" lines
            // (false); the parameters come back under the keys KND and VersForm.
            var xmlReport = identification.GetDocumentStructure(xml, true);
            var txtReport = identification.GetDocumentStructure(txt, false);

            Assert.AreEqual(("1151100", "5.04"), (xmlReport.GetParamValue("KND"), xmlReport.GetParamValue("VersForm")));
            Assert.AreEqual(("1151001", "5.01"), (txtReport.GetParamValue("KND"), txtReport.GetParamValue("VersForm")));
            // An XML body without the elements the rules look for yields null.
            Assert.IsNull(identification.GetDocumentStructure(Encoding.UTF8.GetBytes("<ЭДПФР><СЗВ-М /></ЭДПФР>"), true));
        }
    }
}
