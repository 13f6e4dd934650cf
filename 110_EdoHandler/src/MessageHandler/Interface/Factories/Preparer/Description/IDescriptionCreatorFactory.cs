using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Description
{
    /// <summary>
    /// Gives the description creator of a department.
    /// </summary>
    public interface IDescriptionCreatorFactory
    {
        IDescriptionCreator GetDescriptionCreator(DepartmentType departmentType);
    }
}
