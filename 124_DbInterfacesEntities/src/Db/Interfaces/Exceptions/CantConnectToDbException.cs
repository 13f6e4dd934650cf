/*
 * Exception raised when a database connection check fails; it derives from
 * WebModuleSystemException.
 */
using Common.Interfaces.Exceptions;

namespace Db.Interfaces.Exceptions
{
    public class CantConnectToDbException : WebModuleSystemException
    {
        /// <summary>
        /// Uses a fixed message with dbName inside square brackets, so a null or empty dbName
        /// leaves the brackets empty.
        /// </summary>
        public CantConnectToDbException(string dbName)
            : base($"При проверке возможности подключения к бд [{dbName}] провайдер вернул отказ!")
        {
        }

        public CantConnectToDbException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
