using Common.Interfaces.Enums;

namespace PackContainer.Interfaces
{
    /// <summary>
    /// Container packer of one department.
    /// </summary>
    public interface ICreatePackDep : ICreatePack
    {
        DepartmentType Department { get; }
    }
}
