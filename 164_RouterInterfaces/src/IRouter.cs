using Router.Interfaces.Results;
using System.Threading.Tasks;

namespace Router.Interfaces
{
    /// <summary>
    /// Роутер для выполения команды по маршруту
    /// </summary>
    public interface IRouter
    {
        /// <summary>
        /// Проверяет маршруты и создаёт таблицу маршрутов
        /// </summary>
        void Build();            
        /// <summary>
        /// Отправляет сообщение к обработчику
        /// </summary>
        /// <param name="message">Сообщение, передоваемое в метод</param>
        /// <returns>Результат выполнения метода</returns>
        Task<IHandlerResult> DispatchAsync(IRouteMessage message);
    }
}
