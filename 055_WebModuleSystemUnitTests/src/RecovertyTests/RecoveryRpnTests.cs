/*
 * Tests feed a stored RPN zip archive through the input message handler facade, then confirm that
 * a document-flow record and a transaction for it were written. Before each test, setup
 * initializes the Mk service if needed and starts the online auth worker. Each test runs inside a
 * scoped provider. After processing, it loads the same file again through the container loader
 * only to learn the package DocFlowId. CheckInDb uses that DocFlowId to find the rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Models;
using EdoHandler.MessageHandlerFacade.Interface;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using WebModuleSystem.UnitTests.Base;

// ReSharper disable once CheckNamespace

namespace WebModuleSystem.UnitTests.RecovertyTests
{
    class RecoveryRpnTests : BaseInitRegulation
    {
        #region Autorize

        [SetUp]
        public async Task InitAuth()
        {
            var mk = AppProvider.GetService<MK.Interface.IMk>();
            // Init runs only while IsMkInit is false, so SetUp before later tests reuses the
            // already initialized instance.
            if (!mk.IsMkInit)
                await mk.Init();
            var mkAutorize = AppProvider.GetService<global::Mk.Online.MkOnlineAuthParamsWorker>();
            // The worker is resolved by concrete type and started as a hosted background service;
            // the cast throws if the registered instance does not derive from BackgroundService.
            await ((Microsoft.Extensions.Hosting.BackgroundService)mkAutorize).StartAsync(CancellationToken.None);
        }

        #endregion
        
        [Test]
        public async Task ValidateInputMessageHandlerTestReportRPN()
        {
            await ScopedServiceProvider(async _ =>
            {
                var messageHandlerFacade = _.GetRequiredService<IInputMessageHandlerFacade>();

                // Each enum is converted from its department-specific type to the generic type by
                // underlying value, so both definitions must keep matching numbers.
                var inputContainerInfo = new InputContainerInfo
                {
                    DepartmentType = (DepartmentType)ZalneTro.Departments.DepartmentType.Rpn,
                    DocFlowType = (DocFlowType)ZalneTro.Departments.RPN.DocFlow.DocFlowType.Report,
                    TransactionType = (TransactionType)ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.ReportRPN,
                    BoxName = "rpn_referent1",
                    DateReceived = DateTime.Now,
                    MessageId = Guid.NewGuid().ToString(),
                    Name = "q",
                    Path = GetFilePath("RpnReport.zip")
                };

                await messageHandlerFacade.ProcessInputContainer(inputContainerInfo);

                // The archive is read a second time, separately from the handler, only to get the
                // package whose DocFlowId should now be stored.
                var container = await GetContainerAsync(inputContainerInfo);

                CheckInDb(container);
            });
        }


        [Test]
        public async Task ValidateInputMessageHandlerTestErrorMessage()
        {
            await ScopedServiceProvider(async _ =>
            {
                var messageHandlerFacade = _.GetRequiredService<IInputMessageHandlerFacade>();

                var inputContainerInfo = new InputContainerInfo
                {
                    DepartmentType = (DepartmentType)ZalneTro.Departments.DepartmentType.Rpn,
                    DocFlowType = (DocFlowType)ZalneTro.Departments.RPN.DocFlow.DocFlowType.ErrorMessage,
                    TransactionType = (TransactionType)ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.ReportRPN,
                    BoxName = "rpn_referent1",
                    DateReceived = DateTime.Now,
                    MessageId = Guid.NewGuid().ToString(),
                    Name = "q",
                    Path = GetFilePath("RpnError.zip")
                };

                await messageHandlerFacade.ProcessInputContainer(inputContainerInfo);

                var container = await GetContainerAsync(inputContainerInfo);

                CheckInDb(container);
            });
        }

        private void CheckInDb(IContainer container)
        {
            var rpnDfRepo = AppProvider.GetService<IDocFlowsRepo<RpnDocFlow>>();
            var rpnTransRepo = AppProvider.GetService<ITransactionsRepo<RpnDocFlow, RpnTransInfo>>();

            // The flow is found by the package's DocFlowId, but the transaction lookup below uses
            // the record's own Id as its key. A failed assertion here stops the test before
            // rpnDfRecord is dereferenced.
            var rpnDfRecord = rpnDfRepo.DbSet.FirstOrDefault(r => r.DocFlowId == container.Package.DocFlowId);
            Assert.IsNotNull(rpnDfRecord);

            var rpnTrans = rpnTransRepo.DbSet.FirstOrDefault(r => r.DocFlowId == rpnDfRecord.Id);
            Assert.IsNotNull(rpnTrans);
        }

        public async Task<IContainer> GetContainerAsync(InputContainerInfo inputContainerInfo)
        {
            // потоки
            using var input = File.Open(inputContainerInfo.Path, FileMode.Open, FileAccess.ReadWrite);
            var loader = AppProvider.GetService<IContainerLoader>();
            // LoadContainer reads the stream opened above, which is disposed only when this method
            // returns, after loading has finished.
            var container = await loader.LoadContainer(inputContainerInfo.Name, input, LoadContainerDirection.ForSending);
            return container;
        }

        private string GetFilePath(string fileName, string path = null)
        {
            // Paths are relative to the working directory; with no subfolder the file sits
            // directly under Results, otherwise under Results plus that subfolder.
            if (path == null)
                return Path.Combine("..\\..\\..\\ReferentNet\\WebModuleSystem\\UnitTests\\WebModuleSystem.UnitTests\\Reference", "TestFiles",
                    "Тестовые_данные", "Results", fileName);

            return Path.Combine("..\\..\\..\\ReferentNet\\WebModuleSystem\\UnitTests\\WebModuleSystem.UnitTests\\Reference", "TestFiles", "Тестовые_данные", "Results", path, fileName);
        }
    }
}
