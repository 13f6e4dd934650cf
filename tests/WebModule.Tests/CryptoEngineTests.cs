/*
 * Tests the crypto service as it is created with IxdeTroFactory.Create and then Initialize. The
 * cases cover certificate lookup and validation, attached and detached PKCS#7 signing with
 * verification, detection of a changed byte, encryption to a recipient with decryption, and
 * removal of a SOAP header. Each test gets a new TestCertStore holding its sender, recipient and
 * expired certificates, disposed in TearDown. Certificates are found by thumbprint in the
 * current-user store.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using IxdeTro;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Exceptions;
using IxdeTro.Interface.Models.Validators;
using NUnit.Framework;

namespace WebModule.Tests
{
    /// <summary>
    /// The crypto service as the web module's start makes it (IxdeTroFactory.Create, then Initialize), on the crypto
    /// engine's stand-in with certificate stores made for the test.
    /// </summary>
    public class CryptoEngineTests
    {
        /// <summary>
        /// Larger than one 4096-byte block, so messages go through the engine in several updates.
        /// </summary>
        private static readonly byte[] Content = Encoding.UTF8.GetBytes("<отчет>" + new string('д', 3000) + "</отчет>");
        private TestCertStore _store;
        private IIxdeTro _crypto;

        [SetUp]
        public void SetUp()
        {
            // A fresh store for each test matters because one test removes the recipient
            // certificate.
            _store = new TestCertStore();
            _crypto = IxdeTroFactory.Create(null, null, null);
            IxdeTroFactory.Initialize(null);
        }

        [TearDown]
        public void TearDown() => _store.Dispose();

        private X509Certificate2Tx Find(string thumb) =>
            _crypto.IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser).FindByThumb(thumb);

        [Test]
        public void CertificateIsFoundByThumbprintAndAnExpiredOneIsRefusedByTheValidator()
        {
            var operations = _crypto.IxdeTroCertificateOperations;
            var store = operations.OpenStore(StoreLocation.CurrentUser);
            // The checks of the EDO handler's sender certificate requests.
            var validator = operations.CreateValidator(new CommonValidatorParams
            {
                ValidatePrivateKey = true,
                CheckTimeValidity = true,
                OnlyGost = true
            });

            // The sender passes every check of the validator: it has a private key, is within its
            // validity period and is GOST.
            using var sender = store.FindByThumb(_store.SenderThumb, validator);

            Assert.AreEqual(_store.SenderThumb, sender.Thumbprint);
            Assert.AreEqual("CN=sender", sender.Subject);
            // The expired certificate fails the validator both when looked up in the store and
            // when built from its base64 encoding.
            Assert.Throws<IxdeTroException>(() => store.FindByThumb(_store.ExpiredThumb, validator));
            // Reads the certificate file from the store's folder layout, Root/CurrentUser/My, and
            // encodes it as base64.
            var expired = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(_store.Root, "CurrentUser", "My", "expired.cer")));
            Assert.Throws<IxdeTroException>(() => _crypto.CreateCertByPublicKeyBase64(expired, validator));
        }

        [Test]
        public void AttachedAndDetachedSignaturesAreVerifiedAndTheSignedContentUnpacked()
        {
            using var sender = Find(_store.SenderThumb);
            var attached = new MemoryStream();
            var detached = new MemoryStream();
            // The last argument true embeds the content in the signature (attached), and false
            // keeps it out (detached).
            _crypto.Sign.Pkcs7.Sign(new MemoryStream(Content), attached, sender, true);
            _crypto.Sign.Pkcs7.Sign(new MemoryStream(Content), detached, sender, false);

            // Each output stream is rewound before it is read back, since writing leaves it at its
            // end.
            attached.Position = 0;
            var attachedSigner = _crypto.VerifySign.Pkcs7.VerifyAttached(attached, null).Signers.Single();
            detached.Position = 0;
            // Detached verification needs the original content passed beside the signature.
            var detachedResult = _crypto.VerifySign.Pkcs7.VerifyDetached(new MemoryStream(Content), detached, null);
            var unpacked = new MemoryStream();
            attached.Position = 0;
            _crypto.VerifySign.Pkcs7.UnpackSignedFile(attached, unpacked);

            Assert.IsTrue(attachedSigner.IsValidSign);
            Assert.AreEqual(_store.SenderThumb, attachedSigner.SignerCert.Thumbprint);
            Assert.IsTrue(detachedResult.Signers.Single().IsValidSign);
            Assert.IsNotNull(detachedResult.SignTime);
            CollectionAssert.AreEqual(Content, unpacked.ToArray());
        }

        [Test]
        public void ChangedByteFailsVerification()
        {
            using var sender = Find(_store.SenderThumb);
            var attached = new MemoryStream();
            var detached = new MemoryStream();
            _crypto.Sign.Pkcs7.Sign(new MemoryStream(Content), attached, sender, true);
            _crypto.Sign.Pkcs7.Sign(new MemoryStream(Content), detached, sender, false);
            var changedAttached = attached.ToArray();
            // Finds where the content sits inside the attached signature and flips the lowest bit
            // of its first byte. The detached case flips the last byte of the content instead.
            var at = changedAttached.AsSpan().IndexOf(Content);
            changedAttached[at] ^= 1;
            var changedContent = Content.ToArray();
            changedContent[^1] ^= 1;

            detached.Position = 0;
            var attachedResult = _crypto.VerifySign.Pkcs7.VerifyAttached(new MemoryStream(changedAttached), null);
            var detachedResult = _crypto.VerifySign.Pkcs7.VerifyDetached(new MemoryStream(changedContent), detached, null);

            // Both verifications are expected to return a result with an invalid signer rather
            // than throw.
            Assert.IsFalse(attachedResult.Signers.Single().IsValidSign);
            Assert.IsFalse(detachedResult.Signers.Single().IsValidSign);
        }

        [Test]
        public void ContentEncryptedToTheRecipientIsDecryptedWithTheRecipientsKey()
        {
            using var recipient = Find(_store.RecipientThumb);
            var encrypted = new MemoryStream();
            _crypto.Encrypt.Pkcs7.Encrypt(new MemoryStream(Content), encrypted, new[] { recipient });

            encrypted.Position = 0;
            var decrypted = new MemoryStream();
            _crypto.Decrypt.Pkcs7.Decrypt(encrypted, decrypted);

            // -1 means the plaintext does not appear anywhere in the encrypted bytes.
            Assert.AreEqual(-1, encrypted.ToArray().AsSpan().IndexOf(Content));
            CollectionAssert.AreEqual(Content, decrypted.ToArray());
        }

        [Test]
        public void CertificateThatIsNotARecipientCannotDecrypt()
        {
            var encrypted = new MemoryStream();
            using (var recipient = Find(_store.RecipientThumb))
                _crypto.Encrypt.Pkcs7.Encrypt(new MemoryStream(Content), encrypted, new[] { recipient });
            // With the recipient removed from the store, no key is left to decrypt with, and an
            // IxdeTroException is expected.
            _store.Remove("recipient");

            encrypted.Position = 0;
            Assert.Throws<IxdeTroException>(() => _crypto.Decrypt.Pkcs7.Decrypt(encrypted, new MemoryStream()));
        }

        [Test]
        public void DetachingASoapSignatureRemovesTheHeaderAfterAnXmlDeclaration()
        {
            // The XML declaration comes before the envelope, and the header holds a Security
            // element that must be dropped while the body stays.
            const string soap = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<S:Envelope xmlns:S=\"http://schemas.xmlsoap.org/soap/envelope/\"><S:Header><Security>x</Security></S:Header>" +
                "<S:Body><data>notice 1</data></S:Body></S:Envelope>";
            var detached = new MemoryStream();

            _crypto.VerifySign.Soap.DetachSignSoap(new MemoryStream(Encoding.UTF8.GetBytes(soap)), detached);

            var text = Encoding.UTF8.GetString(detached.ToArray());
            StringAssert.DoesNotContain("Header", text);
            StringAssert.Contains("notice 1", text);
        }
    }
}
