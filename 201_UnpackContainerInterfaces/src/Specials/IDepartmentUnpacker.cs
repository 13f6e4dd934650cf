/*
 * Unpacks a transaction's container for the department that DepartmentType names.
 */
using Common.Interfaces.Enums;
using CommonModule.Interfaces.MsgInterfaces;

namespace UnpackContainer.Interfaces.Specials
{
    /// <summary>
    /// Распаковщик контейнеров одного подразделения.
    /// </summary>
    public interface IDepartmentUnpacker
    {
        DepartmentType DepartmentType { get; }

        void UnpackContainer(ITransInfo transInfo);
    }
}
