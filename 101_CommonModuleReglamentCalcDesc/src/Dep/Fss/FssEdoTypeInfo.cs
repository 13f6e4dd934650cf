/*
 * Maps the FSS department to its document-flow enum and, for each flow value, to the enum types
 * that list that flow's transactions and documents. None of the methods reads its departmentType
 * argument, so the answers are the same whichever department is passed. GetTranType and
 * GetDocTypeForTrans cover the same four flow cases and must be kept in step. An edoType outside
 * those four makes either method throw.
 */
using System;
using CommonModule.Interfaces.CalcInfo.EdoDesc;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.ErrorFss;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using CommonModule.Reglament.Department.Fss.Edo.ReqMesFss;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Common.Interfaces.Enums;
using Helper.Static.Serialization.Converter;

namespace CommonModule.Reglament.CalcDesc.Dep.Fss
{
    /// <summary>
    /// Информация о типах документооборота и транзакции Подразделения ФСС
    /// </summary>
    public class FssEdoTypeInfo : IEdoTypeInfoDep
    {
        /// <summary>
        /// Код типа подразделения
        /// </summary>
        public DepartmentType DepartmentType
        {
            get { return DepartmentType.Fss; }
        }

        /// <summary>
        /// Получить тип документооборота
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <returns></returns>
        public Type GetEdoType(DepartmentType departmentType)
        {
            // Always the FSS flow enum. The edoType integers passed to the two methods below are
            // cast to this same enum.
            return typeof(FssDocFlowType);
        }

        /// <summary>
        /// Получить тип транзакции
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="edoType">Тип документооборота</param>
        /// <returns></returns>
        public Type GetTranType(DepartmentType departmentType, int edoType)
        {
            // A cast from int does not check the value, so any integer is accepted here and one
            // that matches no case reaches default. For example, edoType equal to
            // (int)FssDocFlowType.FssSubDecl returns typeof(SubNotifyFssTransType).
            var typeOfEdo = (FssDocFlowType)edoType;
            switch (typeOfEdo)
            {
                case FssDocFlowType.FssErrorDecl:
                    return typeof (ErrorFssTransType);
                case FssDocFlowType.FssSubDecl:
                    return typeof (SubNotifyFssTransType);
                case FssDocFlowType.FssNotifyDecl:
                    return typeof (NotifyFssTransType);
                case FssDocFlowType.FssReqInfDecl:
                    return typeof (ReqMesFssTransType);
                default:
                    // The unsupported flow value is turned into text for the message through
                    // XmlSerialConverter.XmlEnumToString.
                    throw new ArgumentOutOfRangeException("Не задан тип [" + XmlSerialConverter.XmlEnumToString(typeOfEdo) + "]");
            }
        }

        /// <summary>
        /// Получить тип документа для создания транзакции
        /// </summary>
        /// <param name="departmentType">Тип подразделения</param>
        /// <param name="edoType">Тип документооборота</param>
        /// <returns></returns>
        public Type GetDocTypeForTrans(DepartmentType departmentType, int edoType)
        {
            // Same case set as GetTranType. A flow type added to one switch but not the other
            // makes this method throw for that type.
            var typeOfEdo = (FssDocFlowType)edoType;
            switch (typeOfEdo)
            {
                case FssDocFlowType.FssErrorDecl:
                    return typeof(ErrorFssDocType);
                case FssDocFlowType.FssSubDecl:
                    return typeof(SubNotifyFssDocType);
                case FssDocFlowType.FssNotifyDecl:
                    return typeof(NotifyFssDocType);
                case FssDocFlowType.FssReqInfDecl:
                    return typeof(ReqMesFssDocType);
                default:
                    throw new ArgumentOutOfRangeException("Не задан тип [" + XmlSerialConverter.XmlEnumToString(typeOfEdo) + "]");
            }
        }
    }
}
