using CommonModule.Interfaces.MsgInterfaces;

namespace MsgErrorHandler.Interfaces.Base
{
    /// <summary>
    /// Links an incoming error notice to the transaction it answers and marks its document flow.
    /// </summary>
    public interface IMsgErrorHandler
    {
        void OperateWithInputMsg(ITransInfo inputErrorTransInfo);
    }
}
