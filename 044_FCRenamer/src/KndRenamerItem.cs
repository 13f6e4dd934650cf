namespace FCRenamer
{
    #region

    using System;

    #endregion

    /// <summary>
    /// Holds the КНД and ВерсФорм field values as plain strings; nothing here parses or checks
    /// them.
    /// </summary>
    [Obsolete("Используйте соответствующий метод в пространстве FCRenamer.Abstractions")]
    public class KndRenamerItem
    {
        /// <summary>
        ///     Значение поля КНД.
        /// </summary>
        public string Knd { get; set; }

        /// <summary>
        ///     Значение поля ВерсФорм.
        /// </summary>
        public string VersForm { get; set; }
    }
}
