/*
 * Records document-flow history for the Fss department in storage reached through IDbOperation.
 * MakeDocFlowHistory first tries to find an existing record by the package's DocFlowId, and if one
 * is found it rewrites that record's TransStatus via UpdateExistData. If the lookup throws
 * EntryNotFoundException, it builds a fresh record with GetFssDataFromPackageDesc and adds it
 * instead. A new record is built only for transaction type code 1, and its status string is then
 * merged with any pending transactions stored for the same id. Errors in MakeDocFlowHistory are
 * logged and rethrown, while CheckOtherTransForXmid logs its own errors and keeps the status it
 * had.
 */
using System;
using System.Linq;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.CalcInfo.RegInfo.Base;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using DbAbstr.Firebird.DbDecl;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.TblDecl;
using DocFlowBuilder.Interfaces;
using Logger.Interfaces;

namespace DocFlowBuilder {
    public class FssDocFlowBuilder : IDocFlowDepBuilder, IDocFlowBuilder {
        readonly IDbOperation _dbOperation;
        readonly ILogger<FssDocFlowBuilder> _logger;
        readonly ISupRegInfo _supRegInfo;

        public FssDocFlowBuilder( IDbOperation dbOperation, ILogger<FssDocFlowBuilder> logger,
                                  ISupRegInfo supRegInfo ) {
            this._dbOperation = dbOperation;
            this._logger = logger;
            this._supRegInfo = supRegInfo;
        }

        /// <summary>
        /// This is the key under which DocFlowBuilder registers the instance, so transactions whose
        /// department is Fss are routed here.
        /// </summary>
        public DepartmentType DepartmentType => DepartmentType.Fss;

        public void MakeDocFlowHistory( ITransInfo transInfo ) {
            try {
                this._logger.LogInfo( "Начало работы по записи данных о транзакции" );

                try {
                    // The callback receives the stored record and overwrites its TransStatus in
                    // place with the merge of the old status and this transaction's type code and
                    // state.
                    this._dbOperation.GetFssStorageOperator.TryFindAndOperateWith( transInfo.PackageDesc.DocFlowId,
                                                                                   ( Action<IFssData>) ( finded =>
                             {
                                 finded.TransStatus = this.UpdateExistData( transInfo, finded );
                             } ) );
                } catch ( DbAbstr.Interfaces.Exception.EntryNotFoundException ) {
                    this._logger.LogInfo( "Данных о предыдущих транзакциях для xmid [" +
                                          transInfo.PackageDesc.DocFlowId + "] не найдено, пытаемся добавить новые" );
                    // GetFssDataFromPackageDesc returns null for any transaction type other than
                    // 1, and that result is passed to AddNewData as is.
                    this._dbOperation.GetFssStorageOperator.AddNewData( this.GetFssDataFromPackageDesc( transInfo ) );
                }

                this._logger.LogInfo( "Окончание работы по записи информации о транзакции" );
            } catch ( Exception e ) {
                this._logger.LogError( e, "Ошибка при попытке заполнить информацию о документообороте!" );
                // The bare throw keeps the original stack trace, so the caller still sees the
                // failure after it has been logged.
                throw;
            }
        }

        FssData GetFssDataFromPackageDesc( ITransInfo transInfo ) {
            if ( transInfo == null ) throw new Exception( "Данные по транзакции пусты" );
            // Only a type code 1 transaction may start a record. Others are logged and skipped, so
            // their state can be written once the first record exists.
            if ( transInfo.PackageDesc.TransactionType.TypeInCode != 1 ) {
                this._logger.LogWarn( $"Данных о первой транзакции  не найдены, игнорируем транзакцию [{transInfo.PackageDesc.TransactionType.TypeInCode}/{transInfo.PackageDesc.TransactionType.Type}], чтобы потом записать инфу о ней!" );
                return null;
            }


            var transInfoStr = this._supRegInfo.GetFullTransInfo( transInfo.InputContainerInfo.DepartamentName,
                                                                  transInfo.PackageDesc );
            // The status starts from the full info of this transaction and then absorbs each
            // pending transaction stored for the same DocFlowId.
            transInfoStr = this.CheckOtherTransForXmid( transInfo.PackageDesc.DocCircType.TypeInCode,
                                                        transInfo.PackageDesc.DocFlowId,
                                                        transInfoStr, transInfo.InputContainerInfo.DepartamentName );
            // BoxName falls back to an empty string and Folder falls back to 10 when
            // InputTransInfo or its values are missing. Taxyear is the current year at the moment
            // the record is built.
            return new FssData {
                Xmid = transInfo.PackageDesc.DocFlowId,
                BoxName = string.IsNullOrEmpty( transInfo.InputTransInfo?.BoxName )
                              ? ""
                              : transInfo.InputTransInfo?.BoxName,
                Folder = transInfo.InputTransInfo?.Folder ?? 10,
                Date = transInfo.InputContainerInfo.DateSended,
                Filename = GetDocName( transInfo.PackageDesc ),
                Circuit = transInfo.PackageDesc.DocCircType.TypeInCode,
                IsNew = 0,
                Cryptotype = 3,
                Typedoc = transInfo.PackageDesc.DocCircType.Type,
                Rns = this._supRegInfo.SelectCode( transInfo.InputContainerInfo.DepartamentName, "rnsRegNum",
                                                   transInfo.PackageDesc ),
                Description =
                    this._supRegInfo.GetPackageDesc( transInfo.InputContainerInfo.DepartamentName,
                                                     transInfo.PackageDesc ),
                TransStatus = transInfoStr,
                ConfirmSos = string.Empty,
                ConfirmWithInf = string.Empty,
                Destination = string.Empty,
                Status = 0,
                Docs = 0,
                ExtraPath = string.Empty,
                IsHide = "n",
                OrgName = string.Empty,
                Protocol = string.Empty,
                Taxrange = string.Empty,
                Taxyear = $"{DateTime.Now.Year}",
                User = string.Empty
            };
        }

        string UpdateExistData( ITransInfo transInfo, IFssData dataFromFss ) {
            // IsNew is reset to 0 on every update of a found record. The returned string becomes
            // the record's TransStatus in the caller's callback.
            dataFromFss.IsNew = 0;
            return
                this._supRegInfo.UpdateTransInfo( transInfo.InputContainerInfo.DepartamentName,
                                                  transInfo.PackageDesc.DocCircType.TypeInCode,
                                                  dataFromFss.TransStatus, transInfo.PackageDesc.TransactionType.TypeInCode,
                                                  transInfo.PackageDesc.TransStatus );
        }

        /// <summary>
        /// Проверяем наличие других транзакций
        /// </summary>
        string CheckOtherTransForXmid( int docFlowType, string xmid, string trazStatus,
                                       DepartmentType departmentType ) {
            try {
                // An empty result leaves the status exactly as it was passed in.
                var transList = this._dbOperation.GetDocFlowTranOperator.GetByParam( xmid, 1 );
                if ( !transList.Any() ) return trazStatus;
                this._logger.LogInfo($"Найдены данные о [{transList.Count}] транзакциях которые не записаны в информацию о транзакциях" );
                // Rows are folded in list order, each call taking the previous result. For
                // example, pending rows A then B give Update(Update(status, A), B).
                foreach ( var docFlowTrans in transList ) {
                    trazStatus = this._supRegInfo.UpdateTransInfo( departmentType, docFlowType, trazStatus,
                                                                   docFlowTrans.TransType,
                                                                   ( TransactionState ) docFlowTrans.TransStatus );
                }

                return trazStatus;
            } catch ( Exception e ) {
                this._logger.LogError( e, "Ошибка при обновлении данных о прошлых транзакциях" );
                // On any failure the status built so far is returned, including updates from rows
                // processed before the error.
                return trazStatus;
            }
        }

        /// <summary>
        /// Получаем для фсс имя документа
        /// </summary>
        static string GetDocName( CommonModule.Interfaces.PackageDesc.IPackageDesc packageDesc ) {
            // Only the first package document is used to name the file.
            var doc = packageDesc.PackageDocs?.FirstOrDefault();
            if ( doc?.VisualizeContent == null ) return "Данные для определения имени файла не найдены";
            // FileExtention is appended unless the visual file name already ends with it. For
            // example, "report" with ".pdf" gives "report.pdf", while "report.pdf" stays
            // unchanged.
            if ( !string.IsNullOrEmpty( doc.VisualizeContent.OriginalFileName ) )
                return doc.VisualizeContent.OriginalFileName.EndsWith( doc.VisualizeContent.FileExtention )
                           ? doc.VisualizeContent.OriginalFileName
                           : $"{doc.VisualizeContent.OriginalFileName}{doc.VisualizeContent.FileExtention}";
            // Without a visual file name, the document's own OriginalFileName is used instead.
            return doc.OriginalFileName;
        }
    }
}
