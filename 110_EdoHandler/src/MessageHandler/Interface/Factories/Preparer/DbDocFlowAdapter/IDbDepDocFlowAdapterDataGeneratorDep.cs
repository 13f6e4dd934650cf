using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter
{
    /// <summary>
    /// Department doc flow data generator, as the factory collects it.
    /// </summary>
    public interface IDbDepDocFlowAdapterDataGeneratorDep : IDbDepDocFlowAdapterDataGenerator
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
