using System;
using System.Collections.Generic;
using Common.Interfaces.Impl.Factories;
using Common.Interfaces.Interfaces.Factory;
using CommonModule.Interfaces.CalcInfo.RegInfo;
using CommonModule.Interfaces.CalcInfo.RegInfo.Base;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Reglament.Department.Fss;
using Common.Interfaces.Enums;

namespace CommonModule.Reglament.CalcDesc.Dep.Fss.RegInfo
{
    /// <summary>
    /// Расчетная информация необходимая для формирования регистрационной информации: подразделения Фонд социального страхования
    /// </summary>
    public class FssCommonInfo : ISupRegDepartment
    {
        /// <summary>
        /// Фабрика по типам ЭДО
        /// </summary>
        private readonly IBaseFactoryForEnum<FssDocFlowType, ISupRegEdo<FssDocFlowType>> _typeOfEdoFactory;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="regEdos"></param>
        public FssCommonInfo(IEnumerable<ISupRegEdo<FssDocFlowType>> regEdos)
        {
            // Each instance builds its own factory, so handlers are shared only through the
            // injected sequence.
            _typeOfEdoFactory = new BaseFactoryForEnum<FssDocFlowType, ISupRegEdo<FssDocFlowType>>();

            InitFactory(regEdos);
        }

        /// <summary>
        /// Регистрация в фабрике необходимых обработчиков
        /// </summary>
        private void InitFactory(IEnumerable<ISupRegEdo<FssDocFlowType>> regEdos)
        {
            // Each injected handler is registered under its own TypeOfEdo, so a flow kind without
            // an injected handler has no entry.
            foreach (var regEdo in regEdos)
            {
                _typeOfEdoFactory.AddInstance(regEdo.TypeOfEdo, regEdo);
            }
        }

        /// <summary>
        /// Получить описание пакета
        /// </summary>
        /// <param name="departmentType">Тип подразделения отправителя</param>
        /// <param name="packageDesc">Информация из пакета</param>
        /// <returns></returns>
        public string GetPackageDesc(DepartmentType departmentType, IPackageDesc packageDesc)
        {
            // Dispatch uses the flow code carried in the package, not the departmentType argument.
            var regEdo = _typeOfEdoFactory.GetInstance(GetDocFlowType(packageDesc));
            return regEdo.GetPackageDesc(departmentType, packageDesc);
        }

        /// <summary>
        /// Заполнить CODE
        /// </summary>
        /// <param name="departmentType">Тип подразделения отправителя</param>
        /// <param name="codeForSelect">Код для выборки из dic</param>
        /// <param name="packageDesc">Инф. о пакете</param>
        /// <returns></returns>
        public string SelectCode(DepartmentType departmentType, string codeForSelect, IPackageDesc packageDesc)
        {
            var regEdo = _typeOfEdoFactory.GetInstance(GetDocFlowType(packageDesc));
            return regEdo.SelectCode(departmentType, codeForSelect, packageDesc);
        }

        /// <summary>
        /// Получить полную информацию о транзакциях
        /// </summary>
        /// <param name="departmentType">Тип подразделения отправителя</param>
        /// <param name="packageDesc">Информация из пакета</param>
        /// <returns></returns>
        public string GetFullTransInfo(DepartmentType departmentType, IPackageDesc packageDesc)
        {
            var regEdo = _typeOfEdoFactory.GetInstance(GetDocFlowType(packageDesc));
            return regEdo.GetFullTransInfo(departmentType, packageDesc);
        }

        public string UpdateTransInfo(DepartmentType departmentType, int docFlowType, string oldTransInfo,
           int transCode, TransactionState transState)
        {
            // At update time only stored JSON is available and no package exists, so the flow kind
            // comes from the caller's docFlowType.
            var regEdo = _typeOfEdoFactory.GetInstance((FssDocFlowType)docFlowType);
            return regEdo.UpdateTransInfo(departmentType, docFlowType, oldTransInfo, transCode, transState);
        }

        /// <summary>
        /// Код подразделения
        /// </summary>
        public DepartmentType DepartmentType
        {
            get { return DepartmentType.Fss; }
        }

        /// <summary>
        /// Получить тип документа потока
        /// </summary>
        /// <param name="packageDesc"></param>
        /// <returns></returns>
        private FssDocFlowType GetDocFlowType(IPackageDesc packageDesc)
        {
            // The package's circulation code must match a FssDocFlowType value for the factory
            // lookup to find a handler.
            return (FssDocFlowType) Convert.ToInt32(packageDesc.DocCircType.TypeInCode);
        }
    }
}
