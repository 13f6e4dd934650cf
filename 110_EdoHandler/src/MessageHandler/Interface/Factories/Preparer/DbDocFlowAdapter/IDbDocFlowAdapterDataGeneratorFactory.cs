using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter
{
    /// <summary>
    /// Gives the department part of the doc flow data generator.
    /// </summary>
    public interface IDbDocFlowAdapterDataGeneratorFactory
    {
        IDbDepDocFlowAdapterDataGenerator GetGenerator(DepartmentType departmentType);
    }
}
