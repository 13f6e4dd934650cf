/*
 * Records a document-flow transaction into storage as one DocFlowTrans row.
 * SaveDocTransInfToStorage turns the incoming transaction info into a row through
 * PrepareDocTransInf and hands it to the doc-flow transaction operator of the injected database
 * operation. Failures are logged as errors and rethrown unchanged. Trace entries surround each
 * save.
 */
using System;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc;
using DbAbstr.Firebird.DbDecl;
using DbAbstr.Interfaces;
using Helper.Static.Serialization;
using Logger.Interfaces;
using Storage.Interfaces.Base;

namespace Storage.Firebird
{
    public class FbStorage: IStorage
    {
        #region Fields

        private readonly IDbOperation _dbOperation;
        private readonly ILogger<FbStorage> _logger;

        #endregion

        #region Constructor

        public FbStorage(IDbOperation dbOperation, ILogger<FbStorage> logger)
        {
            _dbOperation = dbOperation;
            _logger = logger;
        }

        #endregion

        /// <summary>
        /// If preparation or insertion throws, the error is logged and the same exception
        /// propagates, so the closing trace appears only when AddNew returned normally.
        /// </summary>
        public void SaveDocTransInfToStorage(ITransInfo dataToSave)
        {
            _logger.LogTrace("Начало сохранения данных в базе в таблицу doc_flow_transaction");
            try
            {
                _dbOperation.GetDocFlowTranOperator.AddNew(PrepareDocTransInf(dataToSave));
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при сохранение данных о doc_flow_transactions");
                throw;
            }

            _logger.LogTrace("Данные сохранены");
        }

        #region Methods
        private DocFlowTrans PrepareDocTransInf(ITransInfo transInfo) => PrepareToDocInf(transInfo, transInfo.PackageDesc);

        /// <summary>
        /// Checks run before serialization; any missing part throws a plain Exception with a
        /// message, so AddNew is never reached for incomplete input.
        /// </summary>
        private DocFlowTrans PrepareToDocInf(ITransInfo transInfo, IPackageDesc packageDesc)
        {
            if (transInfo == null)
                throw new Exception("Данные о транзакции пусты!");
            if (transInfo.InputContainerInfo == null)
                throw new Exception("Входные данные о модулях пусты");
            if (packageDesc == null)
                throw new Exception("Данные по описанию пакета пусты");
            if (packageDesc.DocCircType == null)
                throw new Exception("Данные по описанию типа документооборота пусты");
            if (packageDesc.TransactionType == null)
                throw new Exception("Данные по описанию типа транзакции пусты");
            
            // The whole transaction info is stored as JSON in MetaInfo, beside the few fields
            // copied into their own columns.
            var metaInfo = JsonSerializationHelper.JsonSerialize(transInfo, true);
            
            // TransStatus is cast and stored as its integer value, while the type fields use their
            // TypeInCode values.
            return new DocFlowTrans()
            {
                DocFlowId = packageDesc.DocFlowId, 
                DepType = transInfo.InputContainerInfo.DepartamentName.ToString("G"),
                MsgId = transInfo.InputContainerInfo?.MsgId,
                DocFlowType = packageDesc.DocCircType.TypeInCode,
                TransStatus = (int) packageDesc.TransStatus,
                TransType = packageDesc.TransactionType.TypeInCode,
                MetaInfo = metaInfo
            };
        }
        #endregion
    }
}
