using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Header.Data
{
    /// <summary>
    /// Gives the header data generator of a department.
    /// </summary>
    public interface ISupportMessageHeaderDataGeneratorFactory
    {
        ISupportMessageHeaderDataGenerator GetGenerator(DepartmentType departType);
    }
}
