/*
 * Supplies sample containers for tests. A transaction type is mapped through Containers to a zip
 * file name and, through its department and _departmentNames, to a department folder;
 * GetContainerName then searches that folder's immediate subdirectories for the file under a fixed
 * relative root. The path-based GetContainerAsync asserts the file exists and hands it to the
 * IContainerLoader resolved from the caller's provider, so that provider must have the loader
 * registered. Lookups fail loudly: an unmapped transaction or department throws
 * KeyNotFoundException, and a file found nowhere fails an assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using NUnit.Framework;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Departments;
using ReportTransactionType = ZalneTro.Departments.FSS.DocFlow.Report.TransactionType;
using ErrorPackageHandlingTransactionType = ZalneTro.Departments.FSS.DocFlow.ErrorPackageHandling.TransactionType;
using RequestSickLeaveTransactionType = ZalneTro.Departments.FSS.DocFlow.RequestSickLeave.TransactionType;
using SickLeaveTransactionType = ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType;
using MainEconomicActivityTransactionType = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType;
using SubscriptionTransactionType = ZalneTro.Departments.FSS.DocFlow.Subscription.TransactionType;
using NotificationTransactionType = ZalneTro.Departments.FSS.DocFlow.Notification.TransactionType;
using MessageRequestTransactionType = ZalneTro.Departments.FSS.DocFlow.MessageRequest.TransactionType;

namespace WebModuleSystem.UnitTests.Services
{
    /// <summary>
    /// Loads sample FSS and Cyrovel containers from the reference folders, either by file path or
    /// by transaction type.
    /// </summary>
    internal class ContainerCreator
    {

        /// <summary>
        /// Only the bare file name, not its directory, is given to the loader together with the
        /// stream, and the direction is fixed to Forward. The stream is opened read-only and
        /// disposed when this method returns, right after the awaited load completes.
        /// </summary>
        public static async Task<IContainer> GetContainerAsync(IServiceProvider provider, string pathToContainer)
        {
            Assert.IsTrue(File.Exists(pathToContainer));
            // GetService returns null when IContainerLoader is not registered, which surfaces as a
            // NullReferenceException on the LoadContainer call.
            IContainerLoader loader = provider.GetService<IContainerLoader>();
            await using var stream = File.Open(pathToContainer,FileMode.Open,FileAccess.Read);
            var container = await 
                loader.LoadContainer(Path.GetFileName(pathToContainer),stream, LoadContainerDirection.Forward);
            return container;
        }

        /// <summary>
        /// Resolves the sample file for the transaction type, then loads it through the path-based
        /// overload; for example, ProcessingNotice maps to its zip name in Containers, which
        /// GetContainerName then locates under the folder named for its department.
        /// </summary>
        public static async Task<IContainer> GetContainerAsync(IServiceProvider provider,ZalneTro.Abstractions.Abstract.TransactionType transactionType)
        {
            var pathToContainer = GetContainerName(transactionType);
            return await GetContainerAsync(provider, pathToContainer);
        }

       /// <summary>
       /// Maps each supported transaction type to the file name of its sample zip; only the name is
       /// stored, and the folder is found at lookup time. Keys come from several department flows
       /// but all share the abstract TransactionType. The collection initializer calls Add, so two
       /// keys that compare equal would throw while the class is initialized, and any transaction
       /// type not listed throws KeyNotFoundException in GetContainerName.
       /// </summary>
       public static readonly IDictionary<ZalneTro.Abstractions.Abstract.TransactionType, string> Containers =
            new 
                Dictionary<ZalneTro.Abstractions.Abstract.TransactionType, string>
            {
                { ReportTransactionType.Report,
                    @"FSS_tax.3101011870_tax_fd804edcbbbc19f6860b5af45138a6c2_1_1.zip"},
                { ReportTransactionType.OperatorConfirmation,
                    @"FSS_tax_tax.3101011870_88eebee6eff8443a8b5ae9d6d9b3705c_1_2.zip"},
                { ReportTransactionType.DownloadNotice,
                    @"FSS_tax_tax.3101011870_01beb3b3a5114be892cdb7e830980a52_1_3.zip"},
                { ReportTransactionType.DownloadNoticeNotice,
                    @"FSS_tax.3101011870_tax_5f74483583a604b52806d37a6311a52e_1_4.zip"},
                { ReportTransactionType.DownloadResult,
                    @"FSS_tax_tax.3101011870_0e219d741256489bab574f260576c00f_1_5.zip"},
                { ReportTransactionType.DownloadResultNotice,
                    @"FSS_tax.3101011870_tax_eb094430c7a75809a033c36fc20a87b9_1_6.zip"},
                { ErrorPackageHandlingTransactionType.ErrorNotification,
                    @"FSS_tax_tax.7821040511_4054c03b45254c63a75974a6ad41efdb_2_1.zip"},
                { RequestSickLeaveTransactionType.RequestELN,
                    @"FSS_tax.3103275205_tax_a1194ad4de845e4142c320dbeeac8031_3_1.zip"},
                { RequestSickLeaveTransactionType.OperatorConfirmation,
                    @"FSS_tax_tax.3103275205_acfdfaf35d3e4f98a29c81aca0fbb003_3_2.zip"},
                { RequestSickLeaveTransactionType.ResultOfRequestELN,
                    @"FSS_tax_tax.3103275205_7c0900577aa24ce49517cdfdbdbfa3e2_3_3.zip"},
                { RequestSickLeaveTransactionType.ResultOfRequestConfirmation,
                    @"FSS_tax.3103275205_tax_64534a7a05952b71225973e71a983657_3_4.zip"},
                { SickLeaveTransactionType.InsurerInformationELN,
                    @"FSS_tax.3101011870_tax_9ebb41b684a00f58913b0d3c113f9341_4_1.zip"},
                { SickLeaveTransactionType.OperatorConfirmation,
                    @"FSS_tax_tax.3101011870_d0a96e2bfa9d4029bc30bc6ecc4d3006_4_2.zip"},
                { SickLeaveTransactionType.ResultOfAcceptanceInformation,
                    @"FSS_tax_tax.3101011870_b4148b3a0e154389bf30a2c90d25cb81_4_3.zip"},
                { SickLeaveTransactionType.ResultOfAcceptanceInformationConfirmation,
                    @"FSS_tax.3101011870_tax_94d64bfb15a8af0a37809cd102f54a55_4_4.zip"},
                { MainEconomicActivityTransactionType.RequestPOVED,
                    @"FSS_tax.7735040844_tax_1121477c7f97da7450c4d44e74022ac5_5_1.zip"},
                { MainEconomicActivityTransactionType.OperatorConfirmation,
                    @"FSS_tax_tax.7735040844_7483a423157c428c8773d64a16fe84c8_5_2.zip"},
                { MainEconomicActivityTransactionType.DownloadQuittance,
                    @"FSS_tax_tax.7735040844_35ace8d5a80149d7b10bfdabffdc3d51_5_3.zip"},
                { MainEconomicActivityTransactionType.DownloadQuittanceConfirmation,
                    @"FSS_tax.7735040844_tax_5ec64e972ca2f55d833ae685e7987ccd_5_4.zip"},
                { MainEconomicActivityTransactionType.ProcessingNotice,
                    @"FSS_tax_tax.7735040844_4f57fec46f78451786367dac2914d89f_5_5.zip"},
                { MainEconomicActivityTransactionType.RequestResult,
                    @"FSS_tax.7735040844_tax_c7254f31699eb7403bc570534a1d8652_5_6.zip"},
                { MainEconomicActivityTransactionType.ResultOfRequestPOVED,
                    @"FSS_tax_tax.7735040844_e33bf78495ac417dad000931cca4e198_5_7.zip"},
                { MainEconomicActivityTransactionType.ResultOfRequestConfirmation,
                    @"FSS_tax.7735040844_tax_4cea42392b997754467ead6a7bc1a3d7_5_8.zip"},
                { SubscriptionTransactionType.RequestFSS,
                    @"FSS_tax.3101011870_tax_628d35360a264de180e71bc89ff59a54_6_1.zip"},
                { SubscriptionTransactionType.OperatorConfirmation,
                    @"FSS_tax_tax.3101011870_4660e51cae684de2bda44abb900a84be_6_2.zip"},
                { SubscriptionTransactionType.DeliveryQuittance,
                    @"FSS_tax_tax.3101011870_af29947188c84604aec31d8986befdf0_6_3.zip"},
                { SubscriptionTransactionType.ResultOfRequest,
                    @"FSS_tax_tax.3101011870_10f2bdda5ae741c2ac5a03bdf608bdd7_6_4.zip"},
                { NotificationTransactionType.NoticeFSS,
                    @"FSS_tax_tax.7735040844_bfa47f1b7cfb4a3e9123f8caad67d6d1_7_1.zip"},
                { NotificationTransactionType.ReadingConfirmation,
                    @"FSS_tax.7735040844_tax_d93b3c500c1347dc83403072ee85f66f_7_2.zip"},
                { NotificationTransactionType.ReadingConfirmationDeliveryResult,
                    @"FSS_tax_tax.7735040844_1a69279dec3341be844da7921b43204b_7_3.zip"},
                { MessageRequestTransactionType.SignedMessageRequestFSS,
                    @"FSS_tax.7821040511_tax_6fa317b86f6c4109bae1b62868263c18_8_2.zip"},
                { ZalneTro.Departments.CYROVEL.DocFlow.PacketProcessingError.TransactionType.ErrorNotification,
                    @"STAT_78-00_jalmevo_91b541db68905f4534e8d5001839f659_5_1.zip"},

            };

        /// <summary>
        /// Maps a department to the name of its folder under the Docs root; a department with no
        /// entry throws KeyNotFoundException before any directory is searched.
        /// </summary>
        private static readonly IDictionary<ZalneTro.Abstractions.Abstract.DepartmentType,string> _departmentNames =
            new Dictionary<ZalneTro.Abstractions.Abstract.DepartmentType, string>
            {
                {DepartmentType.Fss, "FssDocs"},
                { DepartmentType.Fns,"FnsDocs"},
                { DepartmentType.Rpn,"RpnDocs"},
                {DepartmentType.Cyrovel, "StatDocs"},
                { DepartmentType.Pfr ,"PensionDocs"}
            };

        /// <summary>
        /// The root is relative, so it resolves against the current working directory and depends
        /// on the test runner's folder layout; Directory.GetDirectories throws
        /// DirectoryNotFoundException if the department folder is absent.
        /// </summary>
        internal static string GetContainerName(ZalneTro.Abstractions.Abstract.TransactionType transactionType)
        {
            var containerName =  Containers[transactionType];
            var dirs = Directory.GetDirectories(Path.Combine(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs", _departmentNames[transactionType.GetDepartmentType()] ));
            // If no subdirectory holds the file, fullPath keeps this initial value and the
            // assertion below fails.
            var fullPath = "";
            // Only immediate subdirectories are searched, not the department folder itself or
            // deeper levels. The loop does not stop at the first hit, so if several subdirectories
            // hold a file with the same name, the last one returned by GetDirectories wins, and
            // the code does not sort that order.
            foreach (var dir in dirs)
            {
                var testPath = Path.Combine(dir, containerName);
                if (File.Exists(testPath))
                {
                    fullPath = testPath;
                }
            }

            // Fails the calling test when no subdirectory contained the file, instead of returning
            // a path that LoadContainer could not open.
            Assert.IsTrue(File.Exists(fullPath));
            return  fullPath;
        }
    }
}
