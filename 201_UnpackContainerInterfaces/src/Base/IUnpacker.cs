using CommonModule.Interfaces.MsgInterfaces;

namespace UnpackContainer.Interfaces.Base
{
    /// <summary>
    /// Распаковщик входящего контейнера: заполняет транзакцию по сохранённому контейнеру.
    /// </summary>
    public interface IUnpacker
    {
        void UnpackContainer(ITransInfo containerInfo);
    }
}
