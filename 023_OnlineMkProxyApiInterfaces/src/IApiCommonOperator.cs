namespace OnlineMkProxy.Api.Interfaces
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Operations which probably needed by other components.
    /// </summary>
    public interface IApiCommonOperator
    {
        /// <summary>
        /// Safely call an exception-raising func.
        /// </summary>
        T CollectOrRethrowException<T>(string notExpectedExceptionText, Func<T> func);

        /// <summary>
        /// Safely call an exception-raising async func.
        /// </summary>
        Task<T> CollectOrRethrowException<T>(string notExpectedExceptionText, Func<Task<T>> func);

        /// <summary>
        /// Safely deserialize but without body-log-showing if error.
        /// </summary>
        T TryDeserializeOrDefault<T>(string resultStr)
            where T : class;
    }
}
