/*
 * Chooses the description creator for a department. Fss, Rpn, Cyrovel and Pfr each get a dedicated
 * class, and every other department gets DescriptionCreatorBase. Instances are built through
 * ActivatorUtilities, so constructor dependencies are resolved from the service provider even
 * though the class itself need not be registered there.
 */
using System;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Preparer.Description.DocFlowNameGenerators;
using ZalneTro.Abstractions.Abstract;
using Microsoft.Extensions.DependencyInjection;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    /// <inheritdoc />
    public class DescriptionCreatorFactory : IDescriptionCreatorFactory
    {
        private readonly IServiceProvider _provider;

        public DescriptionCreatorFactory(IServiceProvider provider)
        {
            _provider = provider;
        }

        /// <inheritdoc />
        public IDescriptionCreator GetDescriptionCreator(DepartmentType departmentType)
        {
            // The checks run in order and the first match wins; each call creates a fresh
            // instance, and nothing is cached.
            if (departmentType.Equals(ZalneTro.Departments.DepartmentType.Fss))
            {
                return ActivatorUtilities.CreateInstance<FssDescriptionCreator>(_provider);
            }
            if (departmentType.Equals(ZalneTro.Departments.DepartmentType.Rpn))
            {
                return ActivatorUtilities.CreateInstance<RpnDescriptionCreator>(_provider);
            }
            if (departmentType.Equals(ZalneTro.Departments.DepartmentType.Cyrovel))
            {
                return ActivatorUtilities.CreateInstance<CyrovelDescriptionCreator>(_provider);
            }

            if (departmentType == ZalneTro.Departments.DepartmentType.Pfr)
            {
                return ActivatorUtilities.CreateInstance<PfrDescriptionGenerator>(_provider);
            }

            return ActivatorUtilities.CreateInstance<DescriptionCreatorBase>(_provider);
        }
    }
}
