/*
 * Runs two XML-to-PDF programs in this process on their samples and checks the printed progress
 * and the split PDF files they write. Each expected file name is built by SplitName, and each file
 * only has to start with the %PDF header. Two edge cases are also covered: a run given only the
 * input prints and writes nothing, and a missing input prints an error that names the path.
 */
using System.IO;
using System.Linq;
using NUnit.Framework;

namespace Programs.Tests
{
    /// <summary>
    /// 073_XmlToPdfControlledDeals and 078_XmlToPdfNds2015 on their samples through the XmlToPdf stand-in. The split
    /// names are the programs' own: output folder, a backslash, then name_NNN_first-last.pdf.
    /// </summary>
    public class XmlToPdfTests
    {
        private const string DealsSample = "UT_UVKNRSD_9901_9901_9901000000990101001_20240517_0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0.xml";
        private const string NdsSample = "NO_NDS_9901_9901_9901000000990101001_20240425_6A1B2C3D-4E5F-4061-8728-394A5B6C7D8E.xml";
        private string _folder;

        [SetUp]
        public void SetUp() => _folder = ProgramRun.TempFolder();

        [TearDown]
        public void TearDown() => Directory.Delete(_folder, true);

        /// <summary>
        /// For example, outputFile ending in out\deals.pdf with fileNumber 2, first 3 and last 4
        /// gives out\deals_002_3-4.pdf; the backslash is literal rather than taken from
        /// Path.Combine.
        /// </summary>
        private string SplitName(string outputFile, int fileNumber, int first, int last) =>
            $@"{Path.GetDirectoryName(outputFile)}\{Path.GetFileNameWithoutExtension(outputFile)}_{fileNumber:000}_{first}-{last}.pdf";

        /// <summary>
        /// Reads the file as text and keeps its first four characters; the header is ASCII, so the
        /// decoding does not change it. The file path is used as the failure message.
        /// </summary>
        private static void AssertPdf(string file) =>
            Assert.AreEqual("%PDF", new string(File.ReadAllText(file).Take(4).ToArray()), file);

        [Test]
        public void ControlledDealsAreSplitByThePageLimit()
        {
            var input = ProgramRun.CopySample(DealsSample, _folder);
            var outputFile = Path.Combine(_folder, "out", "deals.pdf");

            // The third argument, 2, is the page limit: the expected names show four pages split
            // into pages 1-2 and 3-4.
            var (_, output) = ProgramRun.RunMain("XmlToPdfControlledDeals", input, outputFile, "2");

            StringAssert.Contains("Сохранение файла 2 из 2...", output);
            AssertPdf(SplitName(outputFile, 1, 1, 2));
            AssertPdf(SplitName(outputFile, 2, 3, 4));
        }

        [Test]
        public void ControlledDealsWithOneArgumentWritesNothing()
        {
            var input = ProgramRun.CopySample(DealsSample, _folder);

            var (_, output) = ProgramRun.RunMain("XmlToPdfControlledDeals", input);

            Assert.AreEqual(string.Empty, output);
            // Only the input remains, so not even the out folder was created.
            CollectionAssert.AreEqual(new[] { input }, Directory.GetFileSystemEntries(_folder));
        }

        [Test]
        public void VatReturnIsWrittenAsPdf()
        {
            var input = ProgramRun.CopySample(NdsSample, _folder);
            var outputFile = Path.Combine(_folder, "out", "nds.pdf");

            var (_, output) = ProgramRun.RunMain("XmlToPdfNds2015", input, outputFile);

            StringAssert.Contains("Сохранение файла 1 из 1...", output);
            // With no limit given, the single file still gets the _001_1-1 suffix.
            AssertPdf(SplitName(outputFile, 1, 1, 1));
        }

        [Test]
        public void MissingVatReturnPrintsTheError()
        {
            var input = Path.Combine(_folder, "missing.xml");

            var (_, output) = ProgramRun.RunMain("XmlToPdfNds2015", input, Path.Combine(_folder, "nds.pdf"));

            StringAssert.StartsWith("Произошла ошибка: ", output);
            StringAssert.Contains(input, output);
        }
    }
}
