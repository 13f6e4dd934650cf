/*
 * Chooses the transaction enum that matches an FSS document-flow code and asks the data preparer
 * to build the transaction type with it.
 */
using System;
using CommonModule.Interfaces.CalcInfo.DataPreparator;
using CommonModule.Interfaces.PackageDesc.Common;

using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.ErrorFss;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;

using CommonModule.Reglament.Department.Fss.Edo.ReqMesFss;

using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Helper.Static.Serialization.Converter;

namespace CommonModule.Reglament.CalcDesc.Support.DataPreparer
{
    public static class TransAndDocSup
    {
        public static ITypeOf GetTypeOfTransInFss<T>(IDataPreparer<T> dataPreparer, T sourceObj, int sourceDocCirc)
        {
            //Определимся какое тс
            FssDocFlowType docFlow = (FssDocFlowType) sourceDocCirc;

            // The int is cast straight to FssDocFlowType. Only the four listed flows are handled;
            // for example the code of SubNotice selects SubNotifyFssTransType.
            switch (docFlow)
            {
                case FssDocFlowType.ErrorFssNotification:
                {
                    return dataPreparer.PrepareTransType<ErrorFssTransType>(sourceObj);
                }
                case FssDocFlowType.SubNotice:
                {
                    return dataPreparer.PrepareTransType<SubNotifyFssTransType>(sourceObj);
                }
                case FssDocFlowType.NotifyFss:
                {
                    return dataPreparer.PrepareTransType<NotifyFssTransType>(sourceObj);
                }
                case FssDocFlowType.RequestMessagesFss:
                {
                    return dataPreparer.PrepareTransType<ReqMesFssTransType>(sourceObj);
                }
            }

            // Any other value, including an integer with no named member, ends here with
            // ArgumentOutOfRangeException.
            throw new ArgumentOutOfRangeException($"Не реализован ДО для опеределния типа транзакции [{XmlSerialConverter.XmlEnumToString(docFlow)}]");
        }
    }
}
