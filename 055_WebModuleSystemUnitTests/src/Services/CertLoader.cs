/*
 * Loads a certificate by thumbprint through ICertLoader and checks that the parsed certificate's
 * thumbprint matches the requested one.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using Helper.Static.Common.Stream;
using NUnit.Framework;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    public class CertLoader:BaseInitSystem
    {
        [Test]
        [TestCase("f22c5b8f331d083be1d49a8e70496e0272adb621")]
        public async Task LoadCertFromStore(string certId)
        {
            var certLoader = AppProvider.GetService<ICertLoader>();
            await using var stream = await certLoader.LoadCertFromDb(certId);
            stream.SeekToBeginIfCan();
            var cert = new X509Certificate2(stream.GetBytesFromStream());
            // Both thumbprints are compared in lower case; a null Thumbprint yields null and fails
            // the comparison.
            Assert.AreEqual(certId.ToLower(),cert.Thumbprint?.ToLower());
        }


    }
}
