using Router.Interfaces.Results;
using System.Threading.Tasks;

namespace Router.Interfaces
{
    /// <summary>
    /// Выполняет обработчик сообщения
    /// </summary>
    public interface IHandlerActivator
    {
        /// <summary>
        /// Выполняет обрабочик сообщения
        /// </summary>
        Task<IHandlerResult> InvokeAsync(RouteData routeData);
    }
}
