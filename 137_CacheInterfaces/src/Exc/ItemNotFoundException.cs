using System;

namespace Cache.Interfaces.Exc
{
    /// <summary>
    /// Исключение возникающее когда в кеше отсуствует или пуста
    /// запись с указанным ключом.
    /// </summary>
    public class ItemNotFoundException : Exception
    {
        /// <summary>
        /// Ключ 
        /// </summary>
        public string Key { get; }

        #region Конструкторы

        /// <summary>
        /// Default message quotes the key in brackets.
        /// </summary>
        public ItemNotFoundException(string key)
        : base($"Данные по ключу [{key}] не найдены в кеше!")
        {
            Key = key;
        }

        /// <summary>
        /// Custom message replaces the default text; Key still carries the missing key for
        /// handlers.
        /// </summary>
        public ItemNotFoundException(string key, string message)
        : base(message)
        {
            Key = key;
        }

        #endregion    
    }
}
