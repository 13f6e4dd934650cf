using Router.Interfaces.Results;

namespace Router.Interfaces
{
    /// <summary>
    /// Factory for response of a request
    /// </summary>
    public interface IHandlerResultFactory
    {
        /// <summary>
        /// Get result of a request
        /// </summary>
        IHandlerResult GetResult(IRouteMessage message, IHandlerResult result);
    }
}
