/*
 * Entry point that hands a transaction request to the builder for its department. The constructor
 * registers each injected ITransBuilderDep in a department-keyed factory under its own
 * DepartmentType. Build picks one by the request's DepartmentName and returns its result
 * unchanged. For Fss that builder is FssCommonTransBuilder, which dispatches again by docflow
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Interfaces.Enums;
using CommonModule.CommonFactory;
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using Logger.Interfaces;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Base;

namespace TransactionBuilder
{
    /// <summary>
    /// Строитель транзакций
    /// </summary>
    public class TransactionBuilder : ITransactionBuilder
    {
        private readonly ILogger<TransactionBuilder> _logger;

        /// <summary>
        /// Фабрика департаментов
        /// </summary>
        private readonly IBaseFactoryDepartment<ITransBuilderDep> _factoryDepartment;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="logger">Логгер</param>
        /// <param name="transBuilderDeps">Коллекция построителей транзакций</param>
        public TransactionBuilder(ILogger<TransactionBuilder> logger, IEnumerable<ITransBuilderDep> transBuilderDeps)
        {
            
            this._logger = logger;
            _factoryDepartment = new BaseFactoryDepartment<ITransBuilderDep>();
            InitFactory(transBuilderDeps);
        }

        /// <summary>
        /// Инициализация фабрики
        /// </summary>
        /// <param name="transBuilderDeps"></param>
        private void InitFactory(IEnumerable<ITransBuilderDep> transBuilderDeps)
        {
            // Enumerates the injected sequence once, so the emptiness check and the loop see the
            // same items.
            var deps = transBuilderDeps.ToList();
            if (!deps.Any())
            {
                // Having no builders is not an error at construction: the factory stays empty
                // after the warning, so any later Build call depends on how the factory's lookup
                // handles a missing department.
                _logger.LogWarn("Не найдено создателей транзакций при инциализации!");
                return;
            }

            foreach (var transBuilderDep in deps)
            {
                _factoryDepartment.AddInstance(transBuilderDep.DepartmentType, transBuilderDep);
            }
        }

        /// <summary>
        /// Создаёт информацию о транзакции на основе заданных параметров
        /// </summary>
        /// <param name="buildInfo">Информация для создания транзакции</param>
        /// <returns>Построенную информацию о транзакции</returns>
        public ITransInfo Build(ITransBuildInfo buildInfo)
        {
            // A null buildInfo throws NullReferenceException here.
            var transBuilder = _factoryDepartment.GetInstance(buildInfo.DepartmentName);
            return transBuilder.Build(buildInfo);
        }
    }
    
}
