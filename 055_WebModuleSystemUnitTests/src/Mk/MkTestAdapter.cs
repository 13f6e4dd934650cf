/*
 * Integration test that runs a sample report through MK extraction and then through the output
 * handler facade, then checks the database rows that result. The test extracts the file with
 * GetResultAsync and reads attachment names and type codes from the main document dictionary. It
 * resolves those codes into regulation values, in the order department, then doc-flow type, then
 * document and transaction types. Inside a scoped provider it builds a container request and
 * creates the output files. It then checks the RpnDocFlows row, the RpnTransactions row and the
 * file name stored in the transaction's JSON.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models;
using EdoHandler.MessageHandlerFacade.Interface;
using Microsoft.Extensions.DependencyInjection;
using MK.Interface;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Impl;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using Mk.Online;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Out;
using StreamProvider.Abstraction;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using WebModuleSystem.UnitTests.Base;
using FileInfo = EdoHandler.MessageHandler.Models.FileInfo;

namespace WebModuleSystem.UnitTests.Mk
{
    public class MkTestAdapter : BaseInitRegulation
    {
        /// <summary>
        /// Runs before each test. Init is called only while IsMkInit is false, so later setups
        /// reuse the initialized service. The auth params worker is started every time, with no
        /// cancellation.
        /// </summary>
        [SetUp]
        public async Task InitAuth()
        {
            var mk = AppProvider.GetService<IMk>();
            if( !mk.IsMkInit )
            {
                await mk.Init();
            }

            await AppProvider.GetService<MkOnlineAuthParamsWorker>().StartAsync( CancellationToken.None );
        }

        [Test]
        [TestCase( "2tp_waste_30-12-2021_16-05-14.xml", @"РПН\С вложениями\Отчёты" )]
        public async Task Validate_Positive2( string fileName, string folder )
        {
            var filePath = GetFilePath( fileName, folder );
            Assert.IsTrue( File.Exists( filePath ) );

            var mkResult = await GetResultAsync( filePath );

            var mainDocumentDictionary = mkResult.GetMainDocumentDictionary();
            var attachmentNames = mainDocumentDictionary.GetAllValuesOrEmpty( MkFlagsConst.AttachmentsName );
            var departmentCodes = mainDocumentDictionary.GetAllValuesOrEmpty( MkFlagsConst.DepartmentCode );
            var docFlowTypeCodes = mainDocumentDictionary.GetAllValuesOrEmpty( MkFlagsConst.DoccircType );
            var documentTypeCodes = mainDocumentDictionary.GetAllValuesOrEmpty( MkFlagsConst.DocType );

            // Only the first department code is used, and the lookups below are scoped by the
            // department type taken from it.
            var departmentType = DepartmentType.FromValue( int.Parse( departmentCodes[0] ) );

            DocFlowType docFlowType = default;
            DocumentType documentType = default;
            DocumentType documentTypeCode3 = default;
            TransactionType transactionType1 = default;

            // Each lookup is scoped by the one before it. The doc-flow type is found within the
            // department, and it then scopes the main document type, the attachment type with code
            // 3 and transaction type 1. A failed lookup fails the test with its message.
            Assert.IsTrue( RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromIntValue( int.Parse( docFlowTypeCodes[0] ), departmentType, out docFlowType ), "не удалось получить docFlowType" );
            Assert.IsTrue( RegulationsEnum<DocumentType, DocFlowType>.TryGetFromIntValue( int.Parse( documentTypeCodes[0] ), docFlowType, out documentType ), "не удалось получить documentType" );
            Assert.IsTrue( RegulationsEnum<DocumentType, DocFlowType>.TryGetFromIntValue( 3, docFlowType, out documentTypeCode3 ), "не удалось получить  documentTypeCode" );
            Assert.IsTrue( RegulationsEnum<TransactionType, DocFlowType>.TryGetFromIntValue( 1, docFlowType, out transactionType1 ), "не удалось получить transactionType" );

            await ScopedServiceProvider( async provider =>
            {
                var outputHandlerFacade = provider.GetRequiredService<IOutputHandlerFacade>();

                // The request uses transaction type 1 and writes the archive to Results/Result.zip
                // under the test data root. The main document keeps the original file name that
                // the database checks look for later.
                var createParam = new ContainerCreateParam
                {
                    Info = new BaseCreateInfo
                    {
                        TransactionType = transactionType1,
                        BoxName = "rpn_referent1",
                        SavePath = GetFilePath( "Result.zip", "Results" )
                    },
                    MainDocumentInfo = new RegulationDocumentInfo
                    {
                        Info = new FileInfo
                        {
                            FilePath = filePath,
                            OriginalFileName = fileName
                        },
                        Type = documentType
                    }
                };

                if( attachmentNames != null || attachmentNames.Count != 0 )
                {
                    var attachments = new List<IRegulationDocumentInfo>();
                    // Each attachment that MK lists must exist in the same folder as the main
                    // file. Each one is registered with the document type resolved for code 3.
                    foreach( var attachmentName in attachmentNames )
                    {
                        Assert.IsTrue( File.Exists( GetFilePath( attachmentName, folder ) ), "не существует файла по пути " + GetFilePath( attachmentName, folder ) );

                        attachments.Add( new RegulationDocumentInfo
                        {
                            Info = new FileInfo
                            {
                                FilePath = GetFilePath( attachmentName, folder ),
                                OriginalFileName = attachmentName
                            },
                            Type = documentTypeCode3
                        } );
                    }

                    createParam.AttachmentsInfo = attachments;
                }

                // The checks after this call expect it to return a mail header and to have stored
                // a doc-flow row and a transaction row, which are read through the same scope.
                var result = await outputHandlerFacade.CreateOutputMessageFiles( createParam );
                Assert.IsNotNull( result, "result = null" );
                Assert.IsNotNull( result.MailHeader, "MailHeader = null" );

                var docFlowsRepo = provider.GetRequiredService<IDocFlowsRepo<RpnDocFlow>>();
                var transactionsRepo = provider.GetRequiredService<ITransactionsRepo<RpnDocFlow, RpnTransInfo>>();

                // The doc-flow row is matched only by file name, so FirstOrDefault takes whichever
                // row with that name it finds first.
                var record = docFlowsRepo.DbSet.FirstOrDefault( r => r.Filename == fileName );
                Assert.IsNotNull( record, "Нет записи в таблице RpnDocFlows с тем же именем файла" );

                var transaction = transactionsRepo.DbSet.FirstOrDefault( r => r.DocFlowId == record.Id && r.TransCode == transactionType1.GetCode() );
                Assert.IsNotNull( transaction, "Нет записи в таблице RpnTransactions" );

                // TransCommonInfo is parsed as JSON and read along
                // TransactionInfo.mainDocumentInfo.fileName. A missing key at the middle level
                // makes the next indexer throw instead of returning null.
                var transFileName = JObject.Parse( transaction.TransCommonInfo )["TransactionInfo"]["mainDocumentInfo"]["fileName"];
                Assert.IsNotNull( transFileName, "Отсутствует имя файла в таблице RpnTransactions" );
                Assert.IsTrue( transFileName.ToObject<string>() == fileName, "Неверное имя файла в RpnTransactions" );
            } );

            Assert.IsNotNull( mkResult.GetMainDocumentDictionary() );
            Assert.IsNotNull( mkResult.GetMainDictionary() );
            Assert.IsNotNull( mkResult.GetMainDocumentDictionary().FirstOrDefaultTx( MkFlagsConst.IsMainDoc ) );
        }

        /// <summary>
        /// Registers the file stream with the stream provider and has MK extract a one-document
        /// batch by that stream id. The result must come from original data or from the cache. It
        /// is then adapted with QueueResultAdapter and must have caching enabled. The stream is
        /// removed and disposed only after those assertions pass.
        /// </summary>
        private async Task<OnlineMkResultDto> GetResultAsync( string filePath )
        {
            var streamProvider = AppProvider.GetService<IStreamProvider>();
            var fileId = streamProvider.Add( File.OpenRead( filePath ) );

            var result = await AppProvider.GetService<IMk>().Extract( new DocumentBatch
            {
                DocsToValidate = new List<Document>
                {
                    new Document
                    {
                        FileName = Path.GetFileName( filePath ),
                        IdDocument = fileId
                    }
                }
            } );

            Assert.IsTrue( result.ValidResultDesc == ValidResultSrc.OriginalData || result.ValidResultDesc == ValidResultSrc.Cache, "ValidResultSrc не является OriginalData или Cache" );

            var mkResult = QueueResultAdapter.Parse( result );
            Assert.IsNotNull( mkResult, "mkResult = null" );
            Assert.IsTrue( mkResult.EnableCache, "mkResult.EnableCache не true" );

            streamProvider.RemoveWithDispose( fileId );
            return mkResult;
        }

        /// <summary>
        /// The path is relative to the test run directory and leads into the reference test data
        /// tree, as TestFiles/Тестовые_данные/folder/fileName.
        /// </summary>
        private string GetFilePath( string fileName, string folder )
        {
            return Path.Combine( @"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference", "TestFiles", "Тестовые_данные", folder, fileName );
        }
    }
}
