using PoA.Interface.Models;
namespace SenderIdentification.Interfaces.Models
{
    /// <summary>
    /// Данные для отправки.
    /// </summary>
    public interface IInfoForSend
    {
        /// <summary>
        /// Ящик отправителя
        /// </summary>
        string BoxName { get; }

        /// <summary>
        /// Отправитель
        /// </summary>
        IPerson SignerOfContainer { get; }

        /// <summary>
        /// Нужно ли включить этот выпуск дов в пакет
        /// </summary>
        bool NeedIncludeOnDov { get; }

    }
}
