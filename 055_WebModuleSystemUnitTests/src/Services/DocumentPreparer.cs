/*
 * Calls the document preparer's pack-and-encrypt step on a sample FSS container with hand-built
 * routing data. DirectionInfo combines an FSS direction with organisation info. The FSS direction
 * holds an Rns value, one FSS certificate entry and one client certificate thumbprint; the
 * organisation info sets only a box name. The test has no assertions and passes when
 * PackAndEncryptAsync completes without throwing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace WebModuleSystem.UnitTests.Services
{
    class DocumentPreparer : BaseInitRegulation
    {
        [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir5\FSS_tax.7735040844_tax_1121477c7f97da7450c4d44e74022ac5_5_1.zip")]
        public async Task PackAndEncryptTest(string pathToContainer)
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);

                var preparer = provider.GetService<IDocumentPreparer>();

                // Only the fields set here are populated; every other property keeps its default
                // value.
                DirectionInfo directionInfo = new()
                {
                    ConcreteDirection = new FssDirectionInfo
                    {
                        Rns = "3101011870",

                        FssDirections = new List<FssData>
                        {
                            new()
                            {
                                // The certificate entry pairs a thumbprint string with
                                // FssCertType.FssCriptoPro as its type.
                                CertificateThumb = "b804cb2d438e1d51c7ea1c142b9e954d027e50c0",
                                CertType = FssCertType.FssCriptoPro
                            }
                        },

                        ClientCertificateThumbs = new string[]
                        {
                            "2c89b72a3cb3c346e868282ce02adc2b0cc2611f"
                        }
                    },
                    OrgInfo = new CommonOrgInfo
                    {
                        BoxName = "test"
                    }
                };

                // The call receives the package's transaction type, every document of the
                // container and the routing data; nothing it returns is kept.
                await preparer.PackAndEncryptAsync(
                    container.Package.TransactionType,
                    container.Documents,
                    directionInfo);
            });
        }
    }
}
