using EdoConverter.Converters;
using EdoConverter.Interfaces;

using Microsoft.Extensions.DependencyInjection;

using System;

using ZalneTro.Abstractions.Abstract;

namespace EdoConverter.Services
{
    /// <summary>
    /// Picks the converter for a department. Converters are scoped, so this singleton resolves them
    /// from a scope it creates itself.
    /// </summary>
    public class ConverterFactory : IConverterFactory
    {
        private readonly IServiceProvider _serviceProvider;

        public ConverterFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Every call opens a new scope. Scoped services the converter depends on are therefore
        /// fresh for that call, not shared with earlier calls.
        /// </summary>
        public IEdoConverter GetConverter(DepartmentType departmentType)
        {
            var scope = _serviceProvider.CreateScope();
            if (departmentType == ZalneTro.Departments.DepartmentType.Rpn)
            {
                return scope.ServiceProvider.GetRequiredService<IEdoConverter<Db.Interfaces.Entities.MainDb.DocFlows.Rpn.RpnDocFlow>>();
            }
            if (departmentType == ZalneTro.Departments.DepartmentType.Cyrovel)
            {
                return scope.ServiceProvider.GetRequiredService<IEdoConverter<Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel.CyrovelDocFlow>>();
            }
            if (departmentType == ZalneTro.Departments.DepartmentType.Fss)
            {
                return scope.ServiceProvider.GetRequiredService<IEdoConverter<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow>>();
            }

            // Any department other than the three checked above ends here.
            throw new InvalidOperationException("Неизвестный департамент");
        }
    }
}
