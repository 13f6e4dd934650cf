/*
 * Base class for container-parsing tests, where a subclass sets NameOfFolder and ContainersInfo
 * with expected data per transaction type and then calls ContainerTest. ContainerTest looks up the
 * expected entry and builds the file path. It loads the container from disk and compares its
 * package and documents with the expected ones. Finally it checks every signature through
 * ICheckSignManager. InitTest is abstract and left to subclasses for their own setup.
 */
using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using NUnit.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using ZalneTro;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Managers;
using WebModuleSystem.UnitTests.Base;
using Microsoft.Extensions.DependencyInjection;
using Common.Interfaces.Models.Common;
using IxdeTro.Interface.Data.CheckSignDto;
using WebModuleSystem.UnitTests.ContainerInfos;
using WebModuleSystem.UnitTests.Helpers;


namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers
{
    public abstract class TestContainerParserCommon : BaseInitRegulation
    {
        /// <summary>
        /// Setup hook that every concrete subclass must implement.
        /// </summary>
        public abstract Task InitTest();

        /// <summary>
        /// Subfolder under TestFiles that holds the container files; it must be set before
        /// ContainerTest.
        /// </summary>
        protected string NameOfFolder { get; set; }
        /// <summary>
        /// Expected data keyed by transaction type, where each entry gives the file name, the
        /// expected Package and the expected Documents.
        /// </summary>
        protected Dictionary<TransactionType, ContainerInfo> ContainersInfo { get; set; }

        protected async Task ContainerTest(TransactionType transType)
        {
            // A type with no entry fails the test here, before any file access.
            var info = GetContainerInfo(transType);
            var pathToFile = GetFilePath(info.Name);

            // Checks that the file exists first, so a missing file fails with this message rather
            // than inside the loader.
            Assert.IsTrue(File.Exists(pathToFile), $"Файл контерйнера отстуcтвует по пути {pathToFile}");

            await ScopedServiceProvider(async provider =>
            {
                // GetContainer resolves the loader from AppProvider; only the sign manager comes
                // from this scope.
                var container = await GetContainer(pathToFile);

                Assert.IsTrue(PackageComparer.PackegeEquals(container.Package, info.Package), "Выгруженный Package не соответствует данным в файле");
                Assert.AreEqual(info.Documents.Count, container.Documents.Count, "Кол-во Documents не совпадает");

                // Documents are compared pairwise by index, so the expected list must be in the
                // same order as the container's documents.
                for (var i = 0; i < info.Documents.Count; i++)
                {
                    Assert.AreEqual(info.Documents[i], container.Documents[i], $"Выгруженный {nameof(info.Documents)}[{i}] не соответствует данным в файле");
                }

                var checkSignManager = provider.GetService<ICheckSignManager>();
                Assert.IsNotNull(checkSignManager, $"{nameof(checkSignManager)} = null");
                // Signatures are checked last, only after the package and documents have matched.
                await CheckSingAsync(container, checkSignManager);

            });
        }

        private ContainerInfo GetContainerInfo(TransactionType transType)
        {
            Assert.IsNotNull(transType, $"Переданный тип {nameof(TransactionType)} = null");
            Assert.IsNotNull(NameOfFolder, $"{nameof(NameOfFolder)} = null");
            Assert.IsNotNull(ContainersInfo, $"{nameof(ContainersInfo)} = null");

            // Asserts membership first, so the indexer below cannot throw KeyNotFoundException.
            Assert.Contains(transType, ContainersInfo.Keys, "Контейнер типа transType не найден");

            var info = ContainersInfo[transType];

            Assert.IsNotNull(info, $"Контейнер типа transType = null");

            return info;
        }

        private string GetFilePath(string fileName)
        {
            // The relative path resolves against the working directory; for example, folder "X"
            // and file "a.zip" give ...\Reference\TestFiles\X\a.zip.
            var result = Path.Combine(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference", "TestFiles", NameOfFolder, fileName);
            return result;
        }

        private async Task CheckSingAsync(IContainer container, ICheckSignManager checkSignManager)
        {
            // The loops flatten the results into one SignInfo for each signer of each signature in
            // each document.
            var allCheckSignResults = await checkSignManager.CheckSign(container);
            var signsInfo = new List<SignInfo>();

            foreach (var signsResultInDocument in allCheckSignResults)
            {
                foreach (var signInDocument in signsResultInDocument.Signs)
                {
                    foreach (var signer in signInDocument.VerifyResult.Signers)
                    {
                        // The signer certificate is cast to X509Certificate2 to read Thumbprint,
                        // SerialNumber and NotAfter; a different runtime type would throw
                        // InvalidCastException.
                        signsInfo.Add(new SignInfo
                        {
                            CertificateId = ((X509Certificate2) signer.SignerCert).Thumbprint,
                            SignDate = signInDocument.VerifyResult.SignTime,
                            SignOk = signer.IsValidSign,
                            Signer = $"{signer.SignerCert.Surname} {signer.SignerCert.GivenName}",
                            SerialNumber = ((X509Certificate2) signer.SignerCert).SerialNumber,
                            CertValidityDate = ((X509Certificate2) signer.SignerCert).NotAfter,
                            SignerPosition = signer.SignerCert.Title,
                            CertThumb = ((X509Certificate2) signer.SignerCert).Thumbprint
                        });
                    }
                }
            }

            // If no signers were found, this loop runs zero times and the check passes.
            foreach (var signInfo in signsInfo)
            {
                Assert.IsNotNull(signInfo.CertThumb, $"{nameof(signInfo.CertThumb)} = null");
                Assert.IsNotNull(signInfo.Signer, $"{nameof(signInfo.Signer)} = null");
                Assert.IsNotNull(signInfo.SignerPosition, $"{nameof(signInfo.SignerPosition)} = null");
                Assert.IsNotNull(signInfo.SerialNumber, $"{nameof(signInfo.SerialNumber)} = null");
                Assert.IsTrue(signInfo.SignOk, $"{nameof(signInfo.SignOk)} не {true}");
                // CertificateId and CertThumb are both taken from the same Thumbprint above, so
                // this equality holds by construction.
                Assert.AreEqual(signInfo.CertificateId, signInfo.CertThumb, "CertificateId не равен CertThumb");
            }
        }

        private async Task<IContainer> GetContainer(string pathToContainer)
        {
            var nameOfContainer = Path.GetFileName(pathToContainer);
            var containerLoader =
                AppProvider.GetService<IContainerLoader>();
            Assert.IsNotNull(containerLoader, $"{nameof(containerLoader)} = null");
            IContainer container;
            // The await sits inside the using block, so the stream stays open until LoadContainer
            // finishes and is disposed afterwards.
            using (var stream = File.Open(pathToContainer, FileMode.Open, FileAccess.ReadWrite))
            {
                container =
                    await containerLoader.LoadContainer(nameOfContainer, stream, LoadContainerDirection.Request);
            }

            Assert.IsNotNull(container, $"{nameof(container)} = null");
            // The loaded container's name must equal the file name passed to the loader.
            Assert.AreEqual(container.ContainerName, nameOfContainer, "Названия контейнеров не совпадают");

            return container;
        }
    }
}
