/*
 * Tests the crypto operations on a per-test certificate. SetUp creates a self-signed RSA
 * certificate, adds it to the current user's My store, wires the crypto module over temp storage,
 * and resolves the file provider and ICrypto. Each test stores content through Store, wraps one
 * Doc in Trans, and calls MakeCryptoOperation. It then reads CheckSignResult and
 * UnpactedSourceContent, which the operation sets on that same Doc. TearDown removes the
 * certificate from the store and deletes the storage root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.Input.SignSoapData;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CryptoOperations.Interfaces.Base;
using DepInj.Interfaces;
using FileProvider.Interfaces;
using ManagedApp.BuiderExt;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.PackageDesc.Input;
using MessageBroker.Messages.Dto.PackageDesc.Input.Crypto;
using NUnit.Framework;
using ContentInfo = System.Security.Cryptography.Pkcs.ContentInfo;

namespace ModuleSystem.Tests
{
    /// <summary>
    /// The crypto step as 054 wires it: 116's CryptoCommon over 061's CryptoAxCrypto, which calls the native
    /// library (stubs/npJalmevoCryptoAX); the signer's certificate lies in the user's My store, where the
    /// native library looks it up by thumbprint.
    /// </summary>
    public class SignAndCheckTests
    {
        /// <summary>
        /// The Body's wsu:Id value equals the Id given in Signer, and the data text is what the
        /// tamper check later replaces.
        /// </summary>
        private const string Soap =
            "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
            "xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">" +
            "<soapenv:Header/><soapenv:Body wsu:Id=\"RNS_1234567890\"><putMessage><data>notice 1</data></putMessage>" +
            "</soapenv:Body></soapenv:Envelope>";

        private string _root;
        private X509Certificate2 _cert;
        private IFileProvider _files;
        private ICrypto _crypto;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "crypto-" + Guid.NewGuid());
            using (var rsa = RSA.Create(2048))
            {
                // The validity window runs from a day before now to a day after, so the
                // certificate is current throughout the test.
                _cert = new CertificateRequest("CN=Test Signer", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                    .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            }
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(_cert);
            }

            var services = ModuleServices.Build(_root).InitTransportAbstr();
            CryptoOperations.Service.AppBuilder.Build(services);
            _files = services.Resolve<IFileProvider>();
            _crypto = services.Resolve<ICrypto>();
        }

        [TearDown]
        public void TearDown()
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                // Removes the same certificate instance that SetUp added, so the store is left as
                // it was.
                store.Remove(_cert);
            }
            _cert.Dispose();
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void SignedSoapChecksAndChangedOneFails()
        {
            var doc = new Doc { InternalCryptoType = TypeOfInternalCryptoOperation.SingDocAndCheckSign, SignFormat = SignFormat.Soap };
            doc.OriginalContent = Store(Soap);

            // SingDocAndCheckSign signs OriginalContent, writes the signed document to
            // UnpactedSourceContent, and checks it. The check expects one valid signature and the
            // signer's actor in the output.
            _crypto.MakeCryptoOperation(Trans(doc, Signer(_cert.Thumbprint)));

            Assert.IsTrue(doc.CheckSignResult.IsSignOk);
            Assert.AreEqual(1, doc.CheckSignResult.SgnsCount);
            StringAssert.Contains("http://eln.fss.ru/actor/recipient/1234567890", Read(doc.UnpactedSourceContent));

            // The signed text is altered and stored as new content; CheckSign runs with no signer
            // data, so only verification happens and the changed body must fail.
            doc.UnpactedSourceContent = Store(Read(doc.UnpactedSourceContent).Replace("notice 1", "notice 2"));
            doc.InternalCryptoType = TypeOfInternalCryptoOperation.CheckSign;
            _crypto.MakeCryptoOperation(Trans(doc, null));

            Assert.IsFalse(doc.CheckSignResult.IsSignOk);
        }

        [Test]
        public void DetachedSignatureChecksAndChangedContentFails()
        {
            var doc = new Doc { InternalCryptoType = TypeOfInternalCryptoOperation.CheckSign, SignFormat = SignFormat.DetachSoap };
            doc.UnpactedSourceContent = Store("report");
            // The signature from SignDetached covers the bytes of "report", matching the stored
            // content.
            doc.SignDocs = new[] { SignDetached("report") };

            _crypto.MakeCryptoOperation(Trans(doc, null));
            Assert.IsTrue(doc.CheckSignResult.IsSignOk);
            // The reported thumbprint equals the test certificate's, since SignDetached embeds the
            // signer's certificate in the CMS.
            Assert.AreEqual(_cert.Thumbprint, doc.CheckSignResult.SgnsInfo.Single().SgnCertThumb);

            // Content changes to "report!" while the signature stays over "report", so the check
            // must fail.
            doc.UnpactedSourceContent = Store("report!");
            _crypto.MakeCryptoOperation(Trans(doc, null));
            Assert.IsFalse(doc.CheckSignResult.IsSignOk);
        }

        [Test]
        public void SeveralDetachedSignaturesAreMergedAndOneBadFailsAll()
        {
            var doc = new Doc { InternalCryptoType = TypeOfInternalCryptoOperation.CheckSign, SignFormat = SignFormat.DetachSoap };
            doc.UnpactedSourceContent = Store("report");
            // The second signature covers other text. Both are counted, and the one mismatch makes
            // the whole result fail.
            doc.SignDocs = new[] { SignDetached("report"), SignDetached("other report") };

            _crypto.MakeCryptoOperation(Trans(doc, null));

            Assert.AreEqual(2, doc.CheckSignResult.SgnsCount);
            Assert.IsFalse(doc.CheckSignResult.IsSignOk);
        }

        [Test]
        public void SigningWithoutSignersOrWithUnknownCertificateIsRefused()
        {
            var doc = new Doc { InternalCryptoType = TypeOfInternalCryptoOperation.SingDoc, SignFormat = SignFormat.Soap };
            doc.OriginalContent = Store(Soap);

            // Signing with no signer data throws. An unknown thumbprint of forty A characters
            // throws with the thumbprint in the message, and no signed output is written.
            Assert.Throws<Exception>(() => _crypto.MakeCryptoOperation(Trans(doc, null)));
            var error = Assert.Throws<Exception>(() => _crypto.MakeCryptoOperation(Trans(doc, Signer(new string('A', 40)))));
            StringAssert.Contains("AAAA", error.Message);
            Assert.IsNull(doc.UnpactedSourceContent);
        }

        private static SignSoapData Signer(string thumb) => new SignSoapData
        {
            XmlSigners = new List<IXmlSigner>
            {
                new XmlSigner { Thumb = thumb, Actor = "http://eln.fss.ru/actor/recipient/1234567890", Id = "RNS_1234567890" }
            }
        };

        /// <summary>
        /// Builds a one-document package; null signer data is used for check-only operations.
        /// </summary>
        private static TransInfo Trans(Doc doc, SignSoapData signSoapData) => new TransInfo
        {
            PackageDesc = new PackageDesc { PackageDocs = new List<IDoc> { doc } },
            InputTransInfo = new InputTransInfo { CryptoInfo = new CryptoData { DataForSignSoap = signSoapData } }
        };

        private ISignContent SignDetached(string text)
        {
            // The true argument makes the CMS detached, so the signed text is not embedded, and
            // EndCertOnly includes just the signer's certificate.
            var cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(text)), true);
            cms.ComputeSignature(new CmsSigner(_cert) { IncludeOption = X509IncludeOption.EndCertOnly });
            var sign = new SignContent { InternalDocId = Guid.NewGuid(), FileExtention = ".sig" };
            // The encoded CMS is saved under a new id with a .sig extension, and that record is
            // what the Doc's SignDocs holds.
            _files.SaveDocToStorage(sign, new MemoryStream(cms.Encode()));
            return sign;
        }

        private Content Store(string text)
        {
            var content = new Content { InternalDocId = Guid.NewGuid(), FileExtention = ".xml" };
            _files.SaveDocToStorage(content, new MemoryStream(Encoding.UTF8.GetBytes(text)));
            return content;
        }

        /// <summary>
        /// Reads stored content back as text; disposing the reader also closes the stream the
        /// provider returned.
        /// </summary>
        private string Read(IContent content)
        {
            using (var reader = new StreamReader(_files.GetDocStream(content)))
                return reader.ReadToEnd();
        }
    }
}
