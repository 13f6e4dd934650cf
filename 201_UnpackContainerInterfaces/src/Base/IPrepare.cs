using CommonModule.Interfaces.MsgInterfaces;

namespace UnpackContainer.Interfaces.Base
{
    /// <summary>
    /// Подготовка документов транзакции.
    /// </summary>
    public interface IPrepare
    {
        void PrepareTransInfo(ITransInfo transInfo);
    }
}
