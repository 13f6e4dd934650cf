/*
 * Sets the stored status of an Fss document flow after an error notice. The record is located by
 * xmid, and its TransStatus is replaced with the value SetDoStatusToErrorWhenErrorTrans computes
 * from the current status. Exceptions are logged and swallowed, so a failed status update never
 * reaches ComMsgErrorHandler.
 */
using System;
using Common.Interfaces.Enums;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.TblDecl;
using Logger.Interfaces;
using CommonModule.Interfaces.CalcInfo.RegInfo;
using MsgErrorHandler.Interfaces;
using MsgErrorHandler.Interfaces.Base;

namespace MsgErrorHandler.Dep.Fss
{
    public class FssUpadeTransStatusDep : IUpadeTransStatusDep, IUpadeTransStatus
    {
        readonly IDbOperation _dbOperation;
        readonly ILogger<FssUpadeTransStatusDep> _logger;
        readonly IOperateWithTransStatus _operateWithTransStatus;

        public FssUpadeTransStatusDep(IDbOperation dbOperation, ILogger<FssUpadeTransStatusDep> logger, IOperateWithTransStatus operateWithTransStatus)
        {
            _dbOperation = dbOperation;
            _logger = logger;
            _operateWithTransStatus = operateWithTransStatus;
        }

        public DepartmentType DepartmentType { get => DepartmentType.Fss; }

        /// <summary>
        /// The departmentType argument is not used; the class's own DepartmentType property, always
        /// Fss, is passed on instead.
        /// </summary>
        public void UpdataTransStatus(DepartmentType departmentType, string xmid)
        {
            try
            {
                _dbOperation.GetFssStorageOperator.TryFindAndOperateWith(xmid, (IFssData findedaData) =>
                {
                    // The new status is computed from the record's current status, so whether it
                    // changes depends on that value.
                    findedaData.TransStatus = _operateWithTransStatus.SetDoStatusToErrorWhenErrorTrans(DepartmentType, findedaData.TransStatus);
                });
            }
            catch (Exception er)
            {
                _logger.LogError(er, $"Ошибка при обновлении статуса транзакции!");
            }
        }
    }
}
