using System.Threading.Tasks;
using EdoHandler.MessageHandler.Models;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.FssSickLeaveInfoInserter
{
    /// <summary>
    /// Stores the sick leave details of a sick leave request result.
    /// </summary>
    internal interface IFssSickLeaveInfoInserter
    {
        Task AppendDbAsync(FssSickLeaveParams fssSickLeaveParams);
    }
}
