/*
 * Tests the Helper.Static serialization helpers. The XML round trip is written in windows-1251 and
 * read back from a stream whose position was left at its end. The JSON round trip fills
 * interface-typed properties through ConcreteTypeConverter. ConvertStreamToByte is checked on a
 * file stream positioned at its end. The nested XmlDesc, IHistory, History and MsgPart types exist
 * only as serialization fixtures.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Helper.Static;
using Helper.Static.Serialization;
using Helper.Static.Serialization.Converter;
using Newtonsoft.Json;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class SerializationHelperTests
    {
        [XmlRoot("Description")]
        public class XmlDesc
        {
            [XmlAttribute("type")]
            public string Type { get; set; }

            [XmlElement("FormName")]
            public string FormName { get; set; }
        }

        public interface IHistory
        {
            IEnumerable<string> OperationHistory { get; set; }
        }

        public class History : IHistory
        {
            /// <summary>
            /// The converter makes JSON deserialize this IEnumerable&lt;string&gt; property as a
            /// List&lt;string&gt;; the round-trip test asserts that concrete type.
            /// </summary>
            [JsonConverter(typeof(ConcreteTypeConverter<List<string>>))]
            public IEnumerable<string> OperationHistory { get; set; }
        }

        public class MsgPart
        {
            public string StrategyName { get; set; }

            public string MsgId { get; set; }

            /// <summary>
            /// Same mechanism for the interface-typed history: it comes back as a History instance.
            /// </summary>
            [JsonConverter(typeof(ConcreteTypeConverter<History>))]
            public IHistory HistoryOfOperation { get; set; }
        }

        [OneTimeSetUp]
        public void RegisterCodePages()
        {
            // On .NET Core, Encoding.GetEncoding("windows-1251") fails unless the code pages
            // provider is registered; OneTimeSetUp does this once before the fixture's tests.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        [Test]
        public void XmlRoundTripInWindows1251ReadsBackFromStreamLeftAtItsEnd()
        {
            var win1251 = Encoding.GetEncoding("windows-1251");
            using var stream = new MemoryStream();

            // The encoding is set through the writer settings, which is why the declaration
            // checked below names windows-1251.
            XmlSerializationHelper.XmlSerialize(stream, new XmlDesc { Type = "Подписка", FormName = "Форма 1" }, null,
                new XmlWriterSettings { Encoding = win1251 });

            var text = win1251.GetString(stream.ToArray());
            StringAssert.Contains("encoding=\"windows-1251\"", text);
            StringAssert.Contains("type=\"Подписка\"", text);
            // Serializing leaves the stream at its end, so the read below succeeds only if
            // XmlDeserialize does not depend on the current position.
            Assert.AreEqual(stream.Length, stream.Position);

            var result = stream.XmlDeserialize<XmlDesc>();
            Assert.AreEqual("Подписка", result.Type);
            Assert.AreEqual("Форма 1", result.FormName);
        }

        [Test]
        public void JsonRoundTripFillsInterfacePropertiesWithConcreteTypes()
        {
            var history = new History { OperationHistory = new List<string> { "unpack", "route" } };
            var json = new MsgPart { StrategyName = "Fss", HistoryOfOperation = history }.JsonSerialize(true);

            // MsgId was left null and does not appear at all, so JsonSerialize(true) omits null
            // properties.
            StringAssert.DoesNotContain("MsgId", json);

            var result = json.JsonDeserialize<MsgPart>();
            Assert.IsInstanceOf<History>(result.HistoryOfOperation);
            Assert.IsInstanceOf<List<string>>(result.HistoryOfOperation.OperationHistory);
            CollectionAssert.AreEqual(new[] { "unpack", "route" }, result.HistoryOfOperation.OperationHistory);
            Assert.AreEqual("Fss", result.StrategyName);
        }

        [Test]
        public void ConvertStreamToByteReadsTheWholeStreamWhateverItsPosition()
        {
            // The temp file is deleted in finally even when the assertion fails. The using
            // declaration inside try closes the stream when the try block ends, before the delete
            // runs.
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5 });
                using var stream = File.OpenRead(path);
                // The position is moved to the end, so a helper that read only from the current
                // position would return nothing instead of the five bytes.
                stream.Seek(0, SeekOrigin.End);

                CollectionAssert.AreEqual(new byte[] { 1, 2, 3, 4, 5 }, stream.ConvertStreamToByte());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
