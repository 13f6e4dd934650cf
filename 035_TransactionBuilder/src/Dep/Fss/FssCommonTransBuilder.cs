/*
 * Routes an Fss transaction request to the builder for its docflow type. The constructor registers
 * every injected ITranDocBuilderForEdo<FssDocFlowType> in an enum-keyed factory under that
 * builder's own TypeOfEdo. Build then picks one by the request's DocflowType and returns its
 * result unchanged. DepartmentType reports Fss, which is the key TransactionBuilder uses to reach
 * this class.
 */
using System.Collections.Generic;
using Common.Interfaces.Enums;
using Common.Interfaces.Impl.Factories;
using Common.Interfaces.Interfaces.Factory;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Reglament.Department.Fss;
using TransactionBuilder.Interfaces;

namespace TransactionBuilder.Dep.Fss
{
    /// <summary>
    /// Создает транзакцию для федеральной службы страхования России
    /// </summary>
    public class FssCommonTransBuilder : ITransBuilderDep
    {
        /// <summary>
        /// Lookup table from docflow type to builder, filled once in the constructor and only read
        /// afterwards.
        /// </summary>
        private readonly IBaseFactoryForEnum<FssDocFlowType, ITranDocBuilderForEdo<FssDocFlowType>> _fssTransBuider;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="builderForfss"></param>
        public FssCommonTransBuilder(IEnumerable<ITranDocBuilderForEdo<FssDocFlowType>> builderForfss)
        {
            _fssTransBuider = new BaseFactoryForEnum<FssDocFlowType, ITranDocBuilderForEdo<FssDocFlowType>>();
            InitFactory(builderForfss);
        }

        /// <summary>
        /// Инициализация фабрики
        /// </summary>
        /// <param name="builderForfss"></param>
        private void InitFactory(IEnumerable<ITranDocBuilderForEdo<FssDocFlowType>> builderForfss)
        {
            foreach (var fssTransBuider in builderForfss)
            {
                _fssTransBuider.AddInstance(fssTransBuider.TypeOfEdo, fssTransBuider);
            }
        }

        /// <summary>
        /// Внутренний идентификатор
        /// </summary>
        public DepartmentType DepartmentType => DepartmentType.Fss;

        /// <summary>
        /// Создаёт информацию о транзакции
        /// </summary>
        /// <param name="buildInfo"></param>
        /// <returns></returns>
        public ITransInfo Build(ITransBuildInfo buildInfo)
        {
            // DocflowType is an int here, and the cast never fails, so an integer with no
            // FssDocFlowType member still reaches the factory lookup.
            var fssTransBuidler = _fssTransBuider.GetInstance((FssDocFlowType)buildInfo.DocflowType);
            return fssTransBuidler.Build(buildInfo);
        }
    }
}
