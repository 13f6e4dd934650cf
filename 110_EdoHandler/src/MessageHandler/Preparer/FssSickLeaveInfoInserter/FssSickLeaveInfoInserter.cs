/*
 * Stores sick-leave details from a ResultOfRequestELN transaction as an FssLn record. A record is
 * identified by four values: the referenced message id from the document dictionary, the doc flow
 * id, the box name and the registration number. If a matching record exists it is updated with
 * freshly read values; otherwise a new record is inserted. All sick-leave fields are read from the
 * main document dictionary by flag constant.
 */
using System;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Fss;
using Db.Interfaces.MainDb.Repo.Fss;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssSickLeaveInfoInserter;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Attributes;
using EdoHandler.Regulations.JetBrains.Annotations;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using Microsoft.Extensions.Logging;
using FSS = ZalneTro.Departments.FSS;

namespace EdoHandler.MessageHandler.Preparer.FssSickLeaveInfoInserter
{
    /// <summary>
    /// Ties this inserter to the ResultOfRequestELN transaction type, the same type checked at the
    /// start of AppendDbAsync.
    /// </summary>
    [UsedImplicitly]
    [TransactionHandlerType(nameof(FSS.DocFlow.RequestSickLeave.TransactionType.ResultOfRequestELN))]
    internal class FssSickLeaveInfoInserter : IFssSickLeaveInfoInserter
    {
        private readonly IFssLnRepo _fssLnRepo;
        private readonly ILogger<FssSickLeaveInfoInserter> _logger;

        public FssSickLeaveInfoInserter(IFssLnRepo fssLnRepo, ILogger<FssSickLeaveInfoInserter> logger)
        {
            _fssLnRepo = fssLnRepo;
            _logger = logger;
        }

        public async Task AppendDbAsync(FssSickLeaveParams fssSickLeaveParams)
        {
            // Any other transaction type is rejected with NotSupportedException before the
            // repository is touched.
            if (fssSickLeaveParams.TransactionType !=
                FSS.DocFlow.RequestSickLeave.TransactionType.ResultOfRequestELN)
                throw new NotSupportedException($"Тип транзакции {fssSickLeaveParams.TransactionType} " +
                                                $"не поддерживается интерфейсом {nameof(IFssSickLeaveInfoInserter)}");

            var mId = fssSickLeaveParams.MainDocDic.FirstOrDefaultTx(MkFlagsConst.RefMidMessage);

            // Without a referenced message id there is nothing to match or store, so the method
            // returns without logging or writing.
            if (String.IsNullOrEmpty(mId)) return;

            // All four fields must match, and the first match found is the one updated.
            var isFindRecord =
                await _fssLnRepo.GetFirstWhereAsync(r => r.MId == mId
                                                         && r.DocFlowId == fssSickLeaveParams.FssDocFlow.DocFlowId
                                                         && r.BoxName == fssSickLeaveParams.FssDocFlow.BoxName
                                                         && r.Rns == fssSickLeaveParams.FssDocFlow.Rns);

            // Logged before the write, on both the update path and the insert path.
            _logger.LogInformation("Заносим информацию о больничном по ЭДО " +
                                   fssSickLeaveParams.FssDocFlow.DocFlowId +
                                   " и РНС " + fssSickLeaveParams.FssDocFlow.Rns);

            if (isFindRecord != null)
                await _fssLnRepo.UpdateAsync(UpdateFssLnRecord(isFindRecord,
                    CreateFssLnRecord(fssSickLeaveParams, mId)));
            else
                await _fssLnRepo.InsertAsync(CreateFssLnRecord(fssSickLeaveParams, mId));
        }

        /// <summary>
        /// Returns a new object that keeps the key fields of the stored record and takes the
        /// sick-leave data from the new one. Because the lookup matched on these keys, they hold
        /// the same values in both objects.
        /// </summary>
        private FssLn UpdateFssLnRecord(FssLn oldRecord, FssLn newRecord)
        {
            return new FssLn
            {
                BoxName = oldRecord.BoxName,
                Rns = oldRecord.Rns,
                DocFlowId = oldRecord.DocFlowId,
                MId = oldRecord.MId,
                DateClose = newRecord.DateClose,
                DateOpen = newRecord.DateOpen,
                Fio = newRecord.Fio,
                Num = newRecord.Num,
                Snils = newRecord.Snils

            };
        }

        /// <summary>
        /// Fio joins surname, name and patronymic with single spaces and does no trimming, so
        /// surname "A", name "B" and an empty or null patronymic give "A B ".
        /// </summary>
        private FssLn CreateFssLnRecord(FssSickLeaveParams fssSickLeaveParams, string mId)
        {
            var fssLn = new FssLn
            {
                DocFlowId = fssSickLeaveParams.FssDocFlow.DocFlowId,
                Rns = fssSickLeaveParams.FssDocFlow.Rns,
                Num = fssSickLeaveParams.MainDocDic.FirstOrDefaultTx(MkFlagsConst.NumLn),
                Snils = fssSickLeaveParams.MainDocDic.FirstOrDefaultTx(MkFlagsConst.Snils),
                DateOpen = fssSickLeaveParams.MainDocDic.FirstOrDefaultTx(MkFlagsConst.DateOpenLn),
                DateClose = fssSickLeaveParams.MainDocDic.FirstOrDefaultTx(MkFlagsConst.DateCloseLn),
                Fio = fssSickLeaveParams.MainDocDic.FirstOrDefaultTx(MkFlagsConst.SurnameLn) + " " +
                      fssSickLeaveParams.MainDocDic.FirstOrDefaultTx(MkFlagsConst.NameLn) + " " +
                      fssSickLeaveParams.MainDocDic.FirstOrDefaultTx(MkFlagsConst.PatronymicLn),
                MId = mId,
                BoxName = fssSickLeaveParams.FssDocFlow.BoxName
            };
            return fssLn;
        }
    }
}
