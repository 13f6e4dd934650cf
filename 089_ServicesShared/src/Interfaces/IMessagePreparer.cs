using Common.Interfaces.Models.Common;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Сообщение транзакции из её записи в БД
    /// </summary>
    public interface IMessagePreparer
    {
        MessageInfo PrepareMessageInfo(string dbMessageInfo);
    }
}
