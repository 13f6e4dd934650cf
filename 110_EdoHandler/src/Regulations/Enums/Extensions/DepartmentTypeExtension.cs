/*
 * Extension methods that list the transactions of a department's doc flow as TransViewInfo display
 * records. Both PrepareTransViewInfo overloads first resolve the DocFlowType from its integer code
 * within the department and throw NotSupportedException when that fails. One overload then maps
 * every child transaction; the other maps only the one whose code matches. The private Parse
 * extension does the mapping for both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EdoHandler.Regulations.Models.Common;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Enums.Extensions
{
    public static class DepartmentTypeExtension
    {
        /// <summary>
        /// Литерация по всем транзакциям ДО
        /// </summary>
        /// <param name="departmentType">Ведомство</param>
        /// <param name="docFlowTypeCode">Код ДО</param>
        /// <exception cref="NotSupportedException">Исключения при неправильных параметрах</exception>
        /// <returns></returns>
        public static List<TransViewInfo> PrepareTransViewInfo(this DepartmentType departmentType,
            int docFlowTypeCode)
        {
            // The code is resolved only among this department's doc flows; a code unknown there
            // throws.
            if (!RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromIntValue(docFlowTypeCode, departmentType,
                out var docFlowType))
            {
                throw new NotSupportedException(
                    $"Не удалось определить тип ДО для ведомства с именем  [{departmentType.Name}] и ДО с кодом [{docFlowTypeCode}]");
            }

            // Every child transaction is mapped, in the order GetChildrenItems returns them, and
            // hidden ones are included because IsHideForUser is only copied into the record.
            return RegulationsEnum<TransactionType, DocFlowType>.GetChildrenItems(docFlowType)
                .Select(
                    transactionType =>
                    {
                        return transactionType.Parse();
                    })
                .ToList();
        }

        /// <summary>
        /// Литерация по всем транзакциям ДО
        /// </summary>
        /// <param name="departmentType">Ведомство</param>
        /// <param name="docFlowTypeCode">Код ДО</param>
        /// <param name="transCode">Код транзакции</param>
        /// <exception cref="NotSupportedException">Исключения при неправильных параметрах</exception>
        /// <returns></returns>
        public static TransViewInfo PrepareTransViewInfo(this DepartmentType departmentType,
            int docFlowTypeCode,
            int transCode)
        {
            if (!RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromIntValue(docFlowTypeCode, departmentType,
                out var docFlowType))
            {
                throw new NotSupportedException(
                    $"Не удалось определить тип ДО для ведомства с именем  [{departmentType.Name}] и ДО с кодом [{docFlowTypeCode}]");
            }

            // FirstOrDefault takes the first child whose code equals transCode, so with duplicate
            // codes the later ones are never returned; no match gives null.
            var transactionType = RegulationsEnum<TransactionType, DocFlowType>.GetChildrenItems(docFlowType)
                .FirstOrDefault(q => q.Value.Code == transCode);

            if (transactionType == null)
            {
                throw new NotSupportedException(
                    $"Транзакция с кодом [{transCode}] не найдено в ДО департамента c кодом  [{docFlowTypeCode}] ведомства [{departmentType.Name}]");
            }

            return transactionType.Parse();
        }

        /// <summary>
        /// Copies the code, readable description, hide and direction flags into a TransViewInfo,
        /// and keeps the transaction itself in Transaction.
        /// </summary>
        private static TransViewInfo Parse(this TransactionType transactionType)
        {
            return new TransViewInfo
            {
                TransCode = transactionType.Value.Code,
                DisplayName = transactionType.UserReadableDescription,
                IsHideForUser = transactionType.IsHideForUser,
                IsOut = transactionType.IsOut,
                Transaction = transactionType
            };
        }
    }
}
