/*
 * Runs the Convertor1C entry point in this process through ProgramRun on sample inputs copied into
 * a fresh temp folder, then checks the exit code, the captured console text and the files written.
 * A run that succeeds returns 0, writes exactly one file and prints a progress line followed by a
 * Succeded line. A run that fails returns -1, prints a Failed line with the check message, and
 * leaves no output file. Samples are edited in place before the run to test other encodings and
 * empty required fields.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Programs.Tests
{
    /// <summary>
    /// 128_Convertor1C: `Convertor1C input outputDir [counter]` on a sample of each input kind.
    /// </summary>
    public class Convertor1CTests
    {
        /// <summary>
        /// Per-test folder holding the copied input and the output; TearDown deletes it with
        /// everything written into it.
        /// </summary>
        private string _folder;

        [SetUp]
        public void SetUp() => _folder = ProgramRun.TempFolder();

        [TearDown]
        public void TearDown() => Directory.Delete(_folder, true);

        /// <summary>
        /// The expected names are regular expressions: dots are escaped, and a 36-character
        /// hex-and-dash group stands for a generated GUID. The E_ case expects the counter argument
        /// 0012 in place of the input's trailing 1, and the last case leaves the date open as well.
        /// </summary>
        [TestCase("ReestrLN_1234567890_2024-05-17_sample.xml", @"LNDATAINS_1234567890_2024_05_17_sample_request\.xml")]
        [TestCase("prParseReestrFile_1234567890_2024-05-17_v1.xml", @"LNDATAINS_1234567890_2024_05_17_v1_request\.xml")]
        [TestCase("prParseReestrFile_1234567890_2024-05-17_v2.xml", @"LNDATAINS_1234567890_2024_05_17_v2_request\.xml")]
        [TestCase("E_1234567890_2024_05_17_1.xml", @"E_1234567890_2024_05_17_0012\.xml")]
        [TestCase("POVD_20240517_sample.xml", @"REQOVED_1234567890_2024_05_17_[0-9a-f-]{36}_request\.xml")]
        [TestCase("1234567890_Y_2024.xml", @"REQOVED_1234567890_\d{4}_\d{2}_\d{2}_[0-9a-f-]{36}_request\.xml")]
        public void EachInputKindIsConvertedUnderItsGeneratedName(string sample, string outputName)
        {
            var input = ProgramRun.CopySample(sample, _folder);
            var outputDir = Directory.CreateDirectory(Path.Combine(_folder, "out")).FullName;

            // The third argument is the counter; it shows up in the E_ output name.
            var (exitCode, output) = ProgramRun.RunMain("Convertor1C", input, outputDir, "0012");

            var written = Directory.GetFiles(outputDir);
            Assert.AreEqual(0, exitCode, output);
            Assert.AreEqual(1, written.Length);
            // Anchored with ^ and $, so the whole file name must match and not just part of it.
            StringAssert.IsMatch("^" + outputName + "$", Path.GetFileName(written[0]));
            // The output must be exactly two lines joined by CRLF: the progress with the quoted
            // sample name, then the full path of the written file; TrimEnd only drops the final
            // line break.
            Assert.AreEqual($"1/1\"{sample}\"\r\nSucceded:\"{written[0]}\"", output.TrimEnd('\r', '\n'));
            StringAssert.Contains("Convertor1C", File.ReadAllText(written[0]), "the converter's software name is stamped");
        }

        [Test]
        public void Windows1251RowsetWithTwoRowsIsConverted()
        {
            var input = ProgramRun.CopySample("ReestrLN_1234567890_2024-05-17_sample.xml", _folder);
            var xml = File.ReadAllText(input);
            // Takes everything from the first two-space-indented ROW up to the closing ROWSET,
            // then inserts a copy with a different sick-leave number before the closing tag, which
            // gives two rows when the sample has one.
            var row = xml.Substring(xml.IndexOf("  <ROW>"), xml.IndexOf("</ROWSET>") - xml.IndexOf("  <ROW>"));
            xml = xml.Replace("encoding=\"utf-8\"", "encoding=\"windows-1251\"")
                .Replace("</ROWSET>", row.Replace("910123456789", "910987654321") + "</ROWSET>");
            // The file is really written in code page 1251 to match the changed declaration, so
            // the Cyrillic organisation name checked below survives only if the input is decoded
            // as windows-1251.
            File.WriteAllText(input, xml, CodePagesEncodingProvider.Instance.GetEncoding(1251));
            var outputDir = Directory.CreateDirectory(Path.Combine(_folder, "out")).FullName;

            var (exitCode, output) = ProgramRun.RunMain("Convertor1C", input, outputDir, "0012");

            Assert.AreEqual(0, exitCode, output);
            var converted = File.ReadAllText(Directory.GetFiles(outputDir)[0]);
            StringAssert.Contains("910123456789", converted);
            StringAssert.Contains("910987654321", converted);
            StringAssert.Contains("ООО \"Ромашка\"", converted);
        }

        /// <summary>
        /// Each case gives a literal substring to replace, its emptied form, and the expected
        /// message; in the first two cases the check text is wrapped in an outer message inside
        /// square brackets.
        /// </summary>
        [TestCase("ReestrLN_1234567890_2024-05-17_sample.xml", "<SNILS>11223344595</SNILS>", "<SNILS></SNILS>",
            "Не удалось обработать файл [В документе не хватает сведений. В больничном 910123456789 не хватает сведений — СНИЛС. " +
            "Отредактируйте документ в 1С и загрузите его снова]")]
        [TestCase("prParseReestrFile_1234567890_2024-05-17_v2.xml", "<form1Dt xsi:nil=\"true\"/>", "<form1Dt/>",
            "Не удалось обработать файл [В документе не хватает сведений. В больничном 910123456789 не хватает сведений — " +
            "дата акта формы Н-1. Отредактируйте документ в 1С и загрузите его снова]")]
        [TestCase("E_1234567890_2024_05_17_1.xml", "email=\"buh@example.ru\"", "email=\"\"",
            "В документе не хватает сведений. В целом по документу — электронная почта. Отредактируйте документ в 1С и загрузите его снова")]
        public void RequiredFieldLeftEmptyFailsWithTheCheckMessage(string sample, string field, string emptyField, string message)
        {
            var input = ProgramRun.CopySample(sample, _folder);
            File.WriteAllText(input, File.ReadAllText(input).Replace(field, emptyField));

            var (exitCode, output) = ProgramRun.RunMain("Convertor1C", input, _folder, "0012");

            // Here the output folder is _folder itself, so the file count below also shows that
            // nothing was written next to the input.
            Assert.AreEqual(-1, exitCode);
            StringAssert.Contains($"Failed:\"{message}\"", output);
            Assert.AreEqual(1, Directory.GetFiles(_folder).Length, "no output file besides the input");
        }

        /// <summary>
        /// The E_ name is run without the counter argument, and the expected message is about the
        /// counter; report.xml is expected to fit no name mask. The content is a bare ROWSET
        /// because the failure comes from the name and counter checks.
        /// </summary>
        [TestCase("E_1234567890_2024_05_17_1.xml", "Не удалось определить счётчик по данному РНС и дате")]
        [TestCase("report.xml", "Имя файла \"report.xml\" не соответствует ни одной маске.")]
        public void InputThatNoNameRuleFitsFails(string name, string message)
        {
            var input = Path.Combine(_folder, name);
            File.WriteAllText(input, "<ROWSET/>");

            var (exitCode, output) = ProgramRun.RunMain("Convertor1C", input, _folder);

            Assert.AreEqual(-1, exitCode);
            // Only the start of the message is matched, with no closing quote, so text after it
            // does not matter.
            StringAssert.Contains($"Failed:\"{message}", output);
        }
    }
}
