/*
 * Picks the IDescription implementation for a department: CyrovelDescription for the Cyrovel
 * department and DefaultDescription for every other department.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using Microsoft.Extensions.DependencyInjection;
using System;
using ZalneTro.Abstractions.Abstract;
using Departments = ZalneTro.Departments;

namespace EdoHandler.MessageHandler.Preparer.Description.Factory
{
    public class DescriptionFactory : IDescriptionFactory
    {
        private readonly IServiceProvider _serviceProvider;

        public DescriptionFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }
        public IDescription Create(DepartmentType department)
        {
            // ActivatorUtilities builds a new instance on each call and resolves constructor
            // arguments such as ILetterDescriptionCreator and IUnformalDocFlowTypes from the
            // service provider.
            if (Departments.DepartmentType.Cyrovel.Equals(department))
                return ActivatorUtilities.CreateInstance<CyrovelDescription>(_serviceProvider);

            return ActivatorUtilities.CreateInstance<DefaultDescription>(_serviceProvider);
        }
    }
}
