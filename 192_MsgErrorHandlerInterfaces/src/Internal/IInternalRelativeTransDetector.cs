using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransRelative;

namespace MsgErrorHandler.Interfaces.Internal
{
    /// <summary>
    /// Finds the stored transaction that an error notice answers.
    /// </summary>
    public interface IInternalRelativeTransDetector
    {
        ITransRelative TryGetByExistDataInInpTranInfo(ITransInfo errorTransInfo);
        ITransRelative TryGetByAttributeOfTransType(ITransInfo errorTransInfo);
    }
}
