using System;

namespace Db.Interfaces.Exceptions
{
    /// <summary>
    ///     Исключение, выбрасываемое, если БД заблокирована другим процессом
    /// </summary>
    public class DbIsLockedException : Exception
    {
        /// <summary>
        /// Derives from Exception rather than WebModuleSystemException, so a catch for that base
        /// will not catch this.
        /// </summary>
        public DbIsLockedException()
        {
        }


        public DbIsLockedException(string message)
            : base(message)
        {
        }
    }
}
