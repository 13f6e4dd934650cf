using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Services.Interfaces
{
    /// <summary>
    /// Gives the visible state creator of a department, or null where there is none.
    /// </summary>
    public interface IVisibleStateCreatorFactory
    {
        IVisibleStateCreator GetCreator(DepartmentType departmentType);
    }
}
