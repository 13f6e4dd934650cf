/*
 * Builds the starting transaction-state list for an EDO transaction enum type: each value of that
 * enum becomes a TransState with its numeric code and state ERROR. For an enum with values 1 and 2
 * the list is {1, ERROR}, {2, ERROR}.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonModule.Interfaces.TransInfo;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using MessageBroker.Messages.Dto.TransInfo;

namespace CommonModule.Reglament.CalcDesc.Support
{
    public static class BaseBuilder
    {
        /// <summary>
        /// Получить дефолтные статусы(при этом настроенные согласно с схемой обмена)
        /// </summary>
        /// <param name="typeOfEdoTrans"></param>
        /// <returns></returns>
        public static List<ITransState> GetDefaultTransStates(Type typeOfEdoTrans)
        {
            return Enum.GetValues(typeOfEdoTrans).Cast<NotifyFssTransType>()
                .Select(pvsoInfo => new TransState()
                {
                    TransCode = (int)pvsoInfo,
                    TransactionState = Common.Interfaces.Enums.TransactionState.ERROR
                }).Cast<ITransState>().ToList();
        }
    }
}
