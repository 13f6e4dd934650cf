using System;
using EdoHandler.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Services.Impl
{
    /// <summary>
    /// Фабрика, управляющая построением информации о полях отображения документооборота
    /// </summary>
    public class VisibleStateCreatorFactory : IVisibleStateCreatorFactory
    {
        private readonly IServiceProvider _provider;


        /// <summary>
        /// Конструктор фабрики с проокидыванием IoC-контейнера для получения билдеров деталей документооборота
        /// </summary>
        /// <param name="provider">Перечень сервисов для резолвинга абстракций</param>
        public VisibleStateCreatorFactory(IServiceProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Возвращает сервис по формированию полей отображения документооборота
        /// </summary>
        /// <param name="departmentType">Тип ведомства (возможно не использовать)</param>
        /// <returns>Билдер деталей документооборота</returns>
        public IVisibleStateCreator GetCreator(DepartmentType departmentType)
        {
            // Only the Fss department is matched. Its value is cast to the abstractions'
            // DepartmentType before comparing. GetRequiredService throws if no creator for
            // FssDocFlow is registered.
            if (((DepartmentType)ZalneTro.Departments.DepartmentType.Fss).Equals(departmentType))
                return _provider.GetRequiredService<IVisibleStateCreator<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow>>();

            // Every other department gets null, so callers must check the result.
            return null;
        }
    }
}
