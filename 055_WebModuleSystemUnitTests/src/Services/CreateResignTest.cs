/*
 * Exercises the output side of message handling for one FSS transaction in three tests. One builds
 * a header from a loaded container and generated direction info, one creates a resign message from
 * a stored archive, and one creates a ready message from a main document description. Each test
 * resolves its services from the provider handed to the ScopedServiceProvider callback and passes
 * if no exception is thrown. A private helper maps a container and direction info onto HeaderData
 * so the header test can call the generator directly.
 */
using EdoHandler.MessageHandler.Interface;
using EdoHandler.MessageHandler.Interface.Factories.OutputHandler;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using OnlineMK.Models.Out.Dict;
using System;
using System.IO;
using System.Threading.Tasks;
using WebModuleSystem.UnitTests.Base;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace WebModuleSystem.UnitTests.Services
{
    internal class CreateResignTest : BaseInitRegulation
    {
        [Test]
        public async Task CreateheaderGeneratorTest()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                // GetService returns null when the interface is not registered, and the later
                // calls would then throw NullReferenceException.
                IHeaderGeneratorAdapter headerGenerator = provider.GetService<IHeaderGeneratorAdapter>();
                var directionInfoGeneratorFactory = provider.GetService<IDirectionInfoGeneratorFactory>();

                // The container is loaded by transaction type rather than by archive path.
                var container = await ContainerCreator
                    .GetContainerAsync(provider, ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.DownloadQuittanceConfirmation);

                // The FSS generator is chosen explicitly and given a box name and the package. Its
                // result supplies the From and To addresses used by CreateHeaderData.
                var directionInfo = await directionInfoGeneratorFactory
                    .GetGenerator(ZalneTro.Departments.DepartmentType.Fss)
                    .GenerateDirectionAsync("test_org_eln1", container.Package);

                // The main document dictionary passed here is a new empty one, and the generated
                // header is not inspected.
                headerGenerator.Generate(CreateHeaderData(
                        container: container,
                        directionInfo: directionInfo,
                        mainDocDict: new OnlineMK.Models.Out.Dict.Dictionary()));
            });

        }


        [Test]
        public async Task CreateResign()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var outputHandler = provider.GetService<IOutputMessageHandler>();

                var containerName = "FSS_tax_tax.3101011870_0e219d741256489bab574f260576c00f_1_5.zip";
                var containerPath = Path.Combine(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir1",
                    containerName);


                // The resign message is based on an existing archive given by name, path and mid.
                // Info carries the transaction type of the new message, the box, and where the
                // result is written.
                await outputHandler.CreateResignMessage(new ResignCreateParamBasedOn()
                {
                    BaseContainerName = containerName,
                    BaseContainerPath = containerPath,
                    BaseContainerMid = "mid",
                    Info = new BaseCreateInfo()
                    {
                        TransactionType = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.DownloadQuittance,
                        BoxName = "test_org_eln1",
                        SavePath = @"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\temp.zip"
                    }
                });
            });
        }

        [Test]
        public async Task CreateReadyMessage()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var outputHandler = provider.GetService<IOutputMessageHandler>();

                var containerName = "FSS_tax_tax.3101011870_0e219d741256489bab574f260576c00f_1_5.zip";


                // A ready message needs a main document description with its file path, original
                // name and document type. Attachments and additional data are given as empty
                // collections.
                await outputHandler.CreateReadyMessage(new ContainerCreateParam()
                {
                    Info = new BaseCreateInfo()
                    {
                        TransactionType = (ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.DownloadQuittance),
                        BoxName = "test_org_eln1",
                        SavePath = @"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\temp."
                    },
                    MainDocumentInfo = new RegulationDocumentInfo()
                    {
                        Info = new EdoHandler.MessageHandler.Models.FileInfo()
                        {
                            FilePath = Path.Combine(@"..\..\..\JalroRa\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\FssDocs\cir1",containerName),
                            OriginalFileName = containerName
                        },
                        Type = ZalneTro.Departments.FSS.DocFlow.Report.DocumentType.DownloadNotice
                    },
                    AttachmentsInfo = new System.Collections.Generic.List<IRegulationDocumentInfo>(),
                    AdditionalData = new System.Collections.Generic.Dictionary<string, string>()

                });
            });
        }

        /// <summary>
        /// Copies the container and main document dictionary as given and takes From from the
        /// organisation email and To from the monitor email of the direction info. ParentMid stays
        /// null unless a value is passed, and a null OrgInfo would throw here.
        /// </summary>
        IHeaderData CreateHeaderData(IContainer container, EdoHandler.Regulations.Models.DirectionsInfo.DirectionInfo directionInfo,
            OnlineMK.Models.Out.Dict.Dictionary mainDocDict, string parentMid = null)
        {
            return new HeaderData()
            {
                Container = container,
                From = directionInfo.OrgInfo.Email,
                To = directionInfo.MonitorEmail,
                MainDocDictionary = mainDocDict,
                ParentMid = parentMid
            };
        }

    }
}
