namespace CommonModule.Interfaces.Config.Enum
{
    /// <summary>
    /// OnlyInput is 0 and therefore the default of an unset field.
    /// </summary>
    public enum TypeOfTransOperate
    {
        /// <summary>
        /// Фильтр, проверка на то что входящая транзакция(обработка)
        /// </summary>
        OnlyInput,

        /// <summary>
        /// Фильтр, проверка на то что запрос - исходящая транза(запрос)
        /// </summary>
        OnlyOutput
    }
}
