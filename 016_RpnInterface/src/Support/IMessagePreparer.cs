using Router.Rpn.Message.Response.Support;

namespace Rpn.Interface.Support
{
    /// <summary>
    /// Создания информации из тела сообщения.
    /// </summary>
    public interface IMessagePreparer
    {
        /// <summary>
        /// Подготовить информацию из тела сообщения.
        /// </summary>
        /// <param name="dbMessageInfo"> Информация из тела сообщения. </param>
        /// <returns> Сформированный объект с информацией. </returns>
        MessageInfo PrepareMessageInfo(string dbMessageInfo);
    }
}
