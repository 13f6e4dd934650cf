/*
 * Runs one outgoing FSS report through the round trip. It builds a container with a single
 * document, signs it with the sender certificate using the sign strategy the transaction picks,
 * and encrypts it to the recipient certificate using the encrypt strategy. It then saves the
 * container to a stream, loads it back as incoming, and checks its signatures. SetUp builds the
 * container services, the crypto service and a temp-folder operator rooted in a unique folder,
 * then opens a scope that Get resolves from. TearDown disposes these in reverse order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using IxdeTro;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;
using ZalneTro;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Managers;
using ZalneTro.PackageDescription;
using Departments = ZalneTro.Departments;

namespace WebModule.Tests
{
    /// <summary>
    /// 111's crypto strategies on the crypto engine's stand-in: a container is prepared the way the EDO handler
    /// prepares an outgoing one (sign, then encrypt, each by the transaction's strategy), saved and loaded again.
    /// </summary>
    public class ContainerCryptoTests
    {
        private TestCertStore _certs;
        private string _root;
        private ServiceProvider _provider;
        private IServiceScope _scope;

        [SetUp]
        public void SetUp()
        {
            // Registers code-page encodings, so that encodings beyond the few built into .NET can
            // be obtained by name or number.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _certs = new TestCertStore();
            // A folder with a fresh GUID for each test, so runs do not share temp files. TearDown
            // deletes it.
            _root = Path.Combine(Path.GetTempPath(), "zalnetro-" + Guid.NewGuid());
            _provider = Services.Build(s => s
                .AddContainerProcessors()
                .AddSingleton<IIxdeTro>(IxdeTroFactory.Create(null, null, null))
                .AddTempFldOperator(new TempFldSettings { TempFolderPath = _root }));
            // Initialize is called after the service is created and registered, the same order
            // CryptoEngineTests uses.
            IxdeTroFactory.Initialize(null);
            _scope = _provider.CreateScope();
        }

        [TearDown]
        public void TearDown()
        {
            // The scope goes before the provider it came from, then the temp folder, and last the
            // test certificate store.
            _scope.Dispose();
            _provider.Dispose();
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
            _certs.Dispose();
        }

        private T Get<T>() => _scope.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// Looks the certificate up by thumbprint in the current-user store through the registered
        /// crypto service. Callers dispose what they get with using.
        /// </summary>
        private X509Certificate2Tx Find(string thumb) => Get<IIxdeTro>().OpenStore(StoreLocation.CurrentUser).FindByThumb(thumb);

        [Test]
        public async Task SignedAndEncryptedReportLoadsDecryptedWithItsSignatureChecked()
        {
            // This transaction value later picks both the sign strategy and the encrypt strategy
            // for the document.
            var transaction = Departments.FSS.DocFlow.Report.TransactionType.Report;
            var content = Encoding.UTF8.GetBytes("<отчет>данные</отчет>");
            var container = Get<IContainerFactory>().Create(Departments.DepartmentType.Fss);
            container.Package.DocFlowType = Departments.FSS.DocFlow.DocFlowType.Report;
            container.Package.TransactionType = transaction;
            container.Package.Sender = new Subject { Type = "страхователь", Id = "123" };
            // The special operator's Id is checked after loading, to show that the package
            // description survived the save and load.
            container.Package.SpecialOperator = new Subject { Type = "спецоператор", Id = "1AL" };
            var document = Get<IDocumentFactory>().CreateWithContent(Departments.FSS.DocFlow.Report.DocumentType.Report);
            document.IdDoc = Guid.NewGuid().ToString();
            document.OriginalFileName = "report.xml";
            document.Content = new MemoryStream(content);
            container.Documents.Add(document);

            using var sender = Find(_certs.SenderThumb);
            using var recipient = Find(_certs.RecipientThumb);
            // Signing comes first, so the encrypted content is the signed envelope. The strategy
            // is chosen by transaction and document type, and CertRequest hands it the sender
            // certificate.
            Assert.IsTrue(await transaction.GetSignStrategy(document.DocumentType, _scope.ServiceProvider, new CertRequest(sender)).Sign(transaction, document));
            Assert.IsTrue(await transaction.GetEncryptStrategy(document.DocumentType, _scope.ServiceProvider, new CertRequest(recipient)).Encrypt(document));
            // Marks the document encrypted before it is saved. The loaded copy is expected to come
            // back with the flag cleared, because it is decrypted on the way in.
            document.IsDocEncrypted = true;
            var saved = new MemoryStream();
            await container.SaveAsAsync(saved);

            saved.Position = 0;
            // Loading with the In direction is what the test expects to trigger decryption of the
            // document.
            var loaded = await Get<IContainerLoader>().LoadContainer("fss.zip", saved, LoadContainerDirection.In);
            var checks = await Get<ICheckSignManager>().CheckSign(loaded);

            Assert.AreEqual("1AL", loaded.Package.SpecialOperator.Id);
            var loadedDocument = loaded.Documents.Single();
            Assert.IsFalse(loadedDocument.IsDocEncrypted);
            // Single at each level throws unless there is exactly one check result, one signature
            // and one signer.
            var signer = checks.Single().Signs.Single().VerifyResult.Signers.Single();
            Assert.IsTrue(signer.IsValidSign);
            Assert.AreEqual(_certs.SenderThumb, signer.SignerCert.Thumbprint);
            var unpacked = new MemoryStream();
            loadedDocument.Content.Position = 0;
            // The loaded content is still the attached PKCS#7 envelope, so it is unpacked before
            // being compared with the original bytes.
            Get<IIxdeTro>().VerifySign.Pkcs7.UnpackSignedFile(loadedDocument.Content, unpacked);
            CollectionAssert.AreEqual(content, unpacked.ToArray());
        }

        /// <summary>
        /// Serves one fixed certificate to both the sign and the encrypt strategies, either as a
        /// single certificate or as a one-item list.
        /// </summary>
        private sealed class CertRequest : ISignCertificateRequest, IEncryptCertificateRequest
        {
            private readonly X509Certificate2Tx _cert;

            public CertRequest(X509Certificate2Tx cert) => _cert = cert;

            public Task<X509Certificate2Tx> GetCertificate() => Task.FromResult(_cert);

            public Task<IEnumerable<X509Certificate2Tx>> GetCertificates() => Task.FromResult<IEnumerable<X509Certificate2Tx>>(new[] { _cert });
        }
    }
}
