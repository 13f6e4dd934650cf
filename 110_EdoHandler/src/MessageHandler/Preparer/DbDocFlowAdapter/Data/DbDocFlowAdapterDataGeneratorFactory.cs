/*
 * Builds a lookup from department type to the data generator that serves it. The lookup is filled
 * once in the constructor from every injected generator, and GetGenerator hands back the one
 * registered for a department.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter.Data;

public class DbDocFlowAdapterDataGeneratorFactory : IDbDocFlowAdapterDataGeneratorFactory
{
    /// <summary>
    /// Keyed by each generator's SupportDepartmentType. It is written only during construction and
    /// read-only afterwards.
    /// </summary>
    private readonly IDictionary<DepartmentType, IDbDepDocFlowAdapterDataGenerator> _dbDocFlowAdapterItems;

    public DbDocFlowAdapterDataGeneratorFactory(IEnumerable<IDbDepDocFlowAdapterDataGeneratorDep>
        dbDepDocFlowAdapterDataGeneratorDep)
    {
        _dbDocFlowAdapterItems = new Dictionary<DepartmentType, IDbDepDocFlowAdapterDataGenerator>();
        InitFactory(dbDepDocFlowAdapterDataGeneratorDep);
    }

    /// <summary>
    /// An unregistered department is an error rather than a null result, so callers never have to
    /// check for a missing generator.
    /// </summary>
    public IDbDepDocFlowAdapterDataGenerator GetGenerator(DepartmentType departmentType)
    {
        if (!_dbDocFlowAdapterItems.ContainsKey(departmentType))
        {
            throw new System.NotSupportedException($"Из фабрики с именем [{nameof(DbDocFlowAdapterDataGeneratorFactory)}] был запрошено значение по ключу [{departmentType}]");
        }

        return _dbDocFlowAdapterItems[departmentType];
    }

    /// <summary>
    /// The lookup is filled in enumeration order. A second generator claiming an already registered
    /// department stops construction with NotSupportedException instead of silently replacing the
    /// first.
    /// </summary>
    private void InitFactory(IEnumerable<IDbDepDocFlowAdapterDataGeneratorDep>
        dbDepDocFlowAdapterDataGeneratorDep)
    {
        foreach (var dataGeneratorDep in dbDepDocFlowAdapterDataGeneratorDep)
        {
            if (_dbDocFlowAdapterItems.ContainsKey(dataGeneratorDep.SupportDepartmentType))
            {
                throw new System.
                    NotSupportedException($"При инициализации фабрики [ITransactionSupportDescGenerator] произошло дублирование по департамента с именем [{dataGeneratorDep.SupportDepartmentType.Name}]");
            }
            _dbDocFlowAdapterItems.Add(dataGeneratorDep.SupportDepartmentType, dataGeneratorDep);
        }
    }
}
