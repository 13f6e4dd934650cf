/*
 * Checks that two reference XML files deserialize into populated model graphs. SerializeMetaXml
 * goes through the container-description serializer resolved from AppProvider, which the
 * BaseInitSystem base supplies, while SerializeDocument uses a plain XmlSerializer for
 * OnDov502Root. Both open files by paths relative to the current working directory, so the test
 * runner must start in the folder that holds Reference\TestFiles. The private Check overloads walk
 * the nested person, leader, identity-document and name parts, asserting each part is present and
 * each listed string field is non-empty; overload resolution picks the one matching each part's
 * static type.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using NUnit.Framework;
using PoA.Mapper.Models;
using PoA.Mapper.Models.Formats.OnDov;
using PoA.Mapper.Models.Formats.OnDov.Types;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests
{
    [TestFixture]
    public class SerializationOnDov502Test: BaseInitSystem
    {
        [Test]
        [TestCase(@"Reference\TestFiles\meta.xml")]
        public void SerializeMetaXml(string pathTo)
        {
            // The serializer is resolved from the shared AppProvider, so the test depends on the
            // base class having registered IXmlWithCacheSerializer.
            var metaSerializer = AppProvider.GetService<ZalneTro.Abstractions.Xml.IXmlWithCacheSerializer>();
            // Prefixing ".\" makes GetFullPath resolve the test-case path against the current
            // working directory; the stream is opened read-only and disposed when the test method
            // ends.
            using var stream = new FileStream(Path.GetFullPath($@".\{pathTo}"), FileMode.Open, FileAccess.Read);
            var obj = metaSerializer.DeserializeToObject<ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription.RootContainerDesc>(stream);
            Assert.IsNotNull(obj);
            // Files is checked for null first so that a missing Files element fails here with an
            // assertion instead of a NullReferenceException on the next three lines.
            Assert.IsNotNull(obj.DocFlow.Documents.Document.Files);
            Assert.IsNotEmpty(obj.DocFlow.Documents.Document.Files.AttachmentImage.Path);
            Assert.IsNotEmpty(obj.DocFlow.Documents.Document.Files.MainImageSignature.Path);
            Assert.IsNotEmpty(obj.DocFlow.Documents.Document.Files.MainImage.Path);
        }

        [Test]
        [TestCase(@"Reference\TestFiles\ON_DOV_9979_9979_7744000398997950001_20190520_6224745C-E123-4112-A978-DC967F2D4174.xml")]
        public void SerializeDocument(string pathTo)
        {
            // Registering the code-pages provider makes legacy code-page encodings available to
            // the XML reader on .NET Core, where only a few encodings are built in; a document
            // declaring such an encoding would otherwise fail to deserialize.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var path = Path.GetFullPath($@".\{pathTo}");
            // Guards the path assumption: the resolved path must equal the working directory
            // joined with the test-case path, otherwise the file opened below would come from
            // somewhere else.
            Assert.AreEqual(Path.Combine(Directory.GetCurrentDirectory(),pathTo), path);
            OnDov502Root root = null;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(OnDov502Root));
                // Deserialize returns object, so the result is cast back to OnDov502Root, the type
                // the serializer was created for; the using block closes the stream before any
                // assertion runs.
                root = (OnDov502Root) serializer.Deserialize(stream);
            }
            Assert.NotNull(root);
            Assert.NotNull(root.MainOnDovelDocumentPart);
            Assert.IsNotEmpty(root.ProgramVersion);
            Assert.IsNotEmpty(root.FormVersion);
            Assert.IsNotEmpty(root.NameOfFile);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.Knd);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.NoCode);
            Assert.NotNull(root.MainOnDovelDocumentPart.PoACommonInfo);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.PoACommonInfo.DateOfStart);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.PoACommonInfo.DateOfEnd);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.PoACommonInfo.PoANumber);
            Assert.NotNull(root.MainOnDovelDocumentPart.PredstInfo);
            Assert.NotNull(root.MainOnDovelDocumentPart.PredstInfo.PredstInfo);
            // The switch dispatches on the runtime type of PredstInfo.PredstInfo, and any type
            // other than LegalPersonType or IndividualPersonType passes without field checks.
            switch (root.MainOnDovelDocumentPart.PredstInfo.PredstInfo)
            {
                case LegalPersonType type:
                    Check(type);
                    break;
                case IndividualPersonType personType:
                    Check(personType);
                    break;
            }
            Assert.NotNull(root.MainOnDovelDocumentPart.DoverInfo);
            Assert.NotNull(root.MainOnDovelDocumentPart.SvYpPrest);
            Assert.NotNull(root.MainOnDovelDocumentPart.SvYpPrest.TrustedSpecificEmpowered);
            // The length must differ from zero, so an empty TrustedSpecificEmpowered array fails
            // even though the array itself is not null.
            Assert.AreNotEqual(root.MainOnDovelDocumentPart.SvYpPrest.TrustedSpecificEmpowered.Length, 0);
            Assert.NotNull(root.MainOnDovelDocumentPart.SvYpPrest.InformationAboutRepresentativePerson);
            // Which Check overload runs is fixed at compile time by the declared type of
            // NaturalPerson, not by the object it holds.
            Check(root.MainOnDovelDocumentPart.SvYpPrest.InformationAboutRepresentativePerson.NaturalPerson);
            Assert.NotNull(root.MainOnDovelDocumentPart.SvYpPrest.InformationAboutRepresentativePerson.LegalPerson);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.SvYpPrest.InformationAboutRepresentativePerson.LegalPerson.Ogrn);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.SvYpPrest.InformationAboutRepresentativePerson.LegalPerson.InnLegal);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.SvYpPrest.InformationAboutRepresentativePerson.LegalPerson.Kpp);
            Assert.IsNotEmpty(root.MainOnDovelDocumentPart.SvYpPrest.InformationAboutRepresentativePerson.LegalPerson.OrgName);
        }

        /// <summary>
        /// Asserts the legal person's four identifiers are non-empty, then recurses into its
        /// OrgLeader, whose own check descends into its Fio.
        /// </summary>
        private void Check(LegalPersonType typeToCheck)
        {
            Assert.IsNotNull(typeToCheck);
            Assert.IsNotEmpty(typeToCheck.InnLegal);
            Assert.IsNotEmpty(typeToCheck.Kpp);
            Assert.IsNotEmpty(typeToCheck.OrgName);
            Assert.IsNotEmpty(typeToCheck.Ogrn);
            Check(typeToCheck.OrgLeader);
        }

        /// <summary>
        /// Checks an individual's citizenship, birth date and both tax numbers, then recurses into
        /// the identity document and the name.
        /// </summary>
        private void Check(IndividualPersonType typeToCheck)
        {
            Assert.IsNotNull(typeToCheck);
            Assert.IsNotEmpty(typeToCheck.Citizenship);
            Assert.IsNotEmpty(typeToCheck.DateOfBirth);
            Assert.IsNotEmpty(typeToCheck.InnFl);
            Assert.IsNotEmpty(typeToCheck.OgrnFl);
            Check(typeToCheck.IdentityDoc);
            Check(typeToCheck.Fio);
        }

        private void Check(OrgLeaderType typeToCheck)
        {
            Assert.IsNotNull(typeToCheck);
            Assert.IsNotEmpty(typeToCheck.InnFl);
            Check(typeToCheck.Fio);
        }

        private void Check(PersonIdentityDoc typeToCheck)
        {
            Assert.IsNotNull(typeToCheck);
            Assert.IsNotEmpty(typeToCheck.DocIssueInspection);
            Assert.IsNotEmpty(typeToCheck.DocDate);
            Assert.IsNotEmpty(typeToCheck.CodeOfDocType);
            Assert.IsNotEmpty(typeToCheck.SerialAnNumber);
            Assert.IsNotEmpty(typeToCheck.CodeOfDocIssueInspection);
        }

        /// <summary>
        /// All three name parts are required, so a name without a Patronymic fails the test.
        /// </summary>
        private void Check(FioType typeToCheck)
        {
            Assert.IsNotNull(typeToCheck);
            Assert.IsNotEmpty(typeToCheck.Name);
            Assert.IsNotEmpty(typeToCheck.LastName);
            Assert.IsNotEmpty(typeToCheck.Patronymic);
        }
    }
}
