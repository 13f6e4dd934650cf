namespace WebModuleSystem.Interfaces.Window
{
    /// <summary>
    /// Handed to continueAction in IWindow; read Message only when Success is false.
    /// </summary>
    public interface IShowWindowResult
    {
        /// <summary>
        /// Статус выполнения запроса
        /// </summary>
        bool Success { get; }
        /// <summary>
        /// Сообщение об ошибке, если Success == false
        /// </summary>
        string Message { get; }
    }
}
