/*
 * Shared base for the per-flow FSS handlers: it builds and updates a JSON-serialized DocFlowStates
 * record that holds each transaction's state, an optional NeedConfirm flag and the overall flow
 * state. GetFullTransInfoByType creates the record from the default transaction list of a
 * transaction-type enum and marks the package's own transaction. UpdateTransInfo later
 * deserializes that string, marks one more transaction and recomputes the overall state.
 * Subclasses supply the flow type, the package description text and the transaction enum to use.
 * When NeedConfirm is false, updates return the stored string unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonModule.Interfaces.CalcInfo.RegInfo;
using CommonModule.Interfaces.CalcInfo.RegInfo.Base;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.TransInfo;
using CommonModule.Reglament.CalcDesc.Support;
using CommonModule.Reglament.Department.Fss;
using Common;
using Common.Interfaces.Enums;
using Helper.Static.Serialization;
using MessageBroker.Messages.Dto.TransInfo;

namespace CommonModule.Reglament.CalcDesc.Dep.Fss.RegInfo
{
    /// <summary>
    /// Базовый функционал для документов ФСС
    /// </summary>
    public abstract class BaseFssSupRegInfo : ISupRegEdo<FssDocFlowType>
    {
        /// <summary>
        /// Тип документооборота ФСС
        /// </summary>
        public abstract FssDocFlowType TypeOfEdo { get; }

        /// <summary>
        /// Получить текст пакета
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="packageDesc">инф. о пакете</param>
        /// <returns></returns>
        public abstract string GetPackageDesc(DepartmentType departmentType, IPackageDesc packageDesc);

        /// <summary>
        /// Получить информацию о транзакциях
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="packageDesc">инф. о пакете</param>
        /// <returns></returns>
        public abstract string GetFullTransInfo(DepartmentType departmentType, IPackageDesc packageDesc);

        /// <summary>
        /// Получить информацию по dictionary
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="codeForSelect">Код для формирования отчета</param>
        /// <param name="packageDesc">инф. о пакете</param>
        /// <returns></returns>
        public virtual string SelectCode(DepartmentType departmentType, string codeForSelect, IPackageDesc packageDesc)
        {
            // The null-conditional covers both a null packageDesc and a package with no extra
            // data; either case returns an empty string.
            if (packageDesc?.CommonPackageExtrData != null)
            {
                return packageDesc.CommonPackageExtrData.GetDataFromDict(codeForSelect);
            }

            return String.Empty;
        }

        /// <summary>
        /// Round-trips the JSON produced by GetFullTransInfoByType; departmentType and docFlowType
        /// are not used here. The deserialized TransStates must be non-null, since ToList is called
        /// on it.
        /// </summary>
        public string UpdateTransInfo(DepartmentType departmentType, int docFlowType, string oldTransInfo, 
            int transCode, TransactionState transState)
        {
            //Десериализация
            var curDocFlowState = oldTransInfo.JsonDeserialize<DocFlowStates>();

            // Проверка признака неоходимости подтверждения и если операция не требует подтверждения - ничего не делаем
            if (curDocFlowState.NeedConfirm.HasValue)
            {
                // Only an explicit false stops the update, and the original string is returned as
                // is. A null NeedConfirm is handled like true, so the states are updated.
                if (!curDocFlowState.NeedConfirm.Value)
                {
                    return oldTransInfo;
                }
            } 
            
            //Обновление статусов транзакций
            curDocFlowState.TransStates = SetTransState(curDocFlowState.TransStates.ToList(), transCode, transState);

            //Обновление общего статуса потока документов
            UpdateDocFlowState(curDocFlowState);

            return curDocFlowState.JsonSerialize(true);
        }

        /// <summary>
        /// Получить информацию о транзакции
        /// </summary>
        /// <param name="typeOfEdoTrans">Тип транзакций документооборота</param>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="packageDesc">Инф. о пакете</param>
        /// <returns></returns>
        protected string GetFullTransInfoByType(Type typeOfEdoTrans, DepartmentType departmentType, IPackageDesc packageDesc)
        {
            // The package's current transaction code must be among these defaults, or
            // SetTransState throws.
            var defaultTransStates = BaseBuilder.GetDefaultTransStates(typeOfEdoTrans);
            // The overall state starts as NotStaff and is set to Success here only when the
            // NeedConfirm extra value is "0".
            var docFlowState = new DocFlowStates
            {
                DocFlowCommonState = DocFlowState.NotStaff,
                TransStates = SetTransState(defaultTransStates, packageDesc.TransactionType.TypeInCode, packageDesc.TransStatus),
            };
            List<string> extrData;
            // Only the first element of the NeedConfirm list is read. "1" gives true. "0" gives
            // false plus immediate Success, because later updates never recompute it. Any other
            // non-empty value gives true. A missing key or an empty list leaves NeedConfirm null,
            // which updates treat like true.
            if (packageDesc.CommonPackageExtrData != null && 
                packageDesc.CommonPackageExtrData.TryGetValue(ExtraKeys.NeedConfirm, out extrData))
            {
                if (extrData != null && extrData.Any())
                {
                    if (extrData.First() == "1")
                    {
                        docFlowState.NeedConfirm = true;
                    }
                    else if (extrData.First() == "0")
                    {
                        docFlowState.NeedConfirm = false;
                        docFlowState.DocFlowCommonState = DocFlowState.Success;
                    }
                    else
                    {
                        docFlowState.NeedConfirm = true;
                    }
                }
            }
            return docFlowState.JsonSerialize(true);
        }

        #region private

        /// <summary>
        /// Changes the matching item in place and returns the same list. A transCode that is not in
        /// the list throws, and if codes repeat only the first match is changed.
        /// </summary>
        private List<ITransState> SetTransState(List<ITransState> transStates, int transCode, TransactionState transState)
        {
            var defTrans = transStates.FirstOrDefault(q => q.TransCode.Equals(transCode));
            if (defTrans == null)
            {
                throw new Exception(String.Format("Информация о транзакции с номером [{0}] пуста!", transCode));
            }

            defTrans.TransactionState = transState;
            return transStates;
        }

        /// <summary>
        /// Walks the transactions in order. An Error sets isError. A NotStaff met before any Error
        /// returns at once and leaves the overall state unchanged, while a NotStaff after an Error
        /// is skipped. Other states have no effect. Example: [Success, Error, NotStaff] gives
        /// Error; [Success, NotStaff, Error] leaves the state as it was; [Success, Success] or an
        /// empty list gives Success.
        /// </summary>
        private void UpdateDocFlowState(DocFlowStates docFlowStates)
        {
            // Проверка признака неоходимости подтверждения и если операция не требует подтверждения - выходим
            if (docFlowStates.NeedConfirm.HasValue)
            {
                if (!docFlowStates.NeedConfirm.Value)
                {
                    return;
                }
            }

            //Поиск отрицательного результата транзакции
            bool isError = false;
            foreach (var tranState in docFlowStates.TransStates)
            {
                switch (tranState.TransactionState)
                {
                    case TransactionState.Error:
                        isError = true;
                        break;
                    case TransactionState.NotStaff:
                        // This break leaves only the switch, so the loop goes on to the next
                        // transaction.
                        if (isError) break;

                        return;
                }
            }

            // Reached only when no NotStaff came before the first Error, or when there was no
            // NotStaff at all.
            docFlowStates.DocFlowCommonState = isError 
                ? DocFlowState.Error 
                : DocFlowState.Success;
        }

        #endregion
    }
}
