namespace OnlineMK.Models.Common.Enum
{
    /// <summary>
    /// Тип операции
    /// </summary>
    public enum FcOperationType
    {
        /// <summary>
        /// Изменяется с источника: Если из инициатора, то - <see cref="ExtractWithValidate"/>, Если в боте - <see cref="Extract"/>
        /// </summary>
        Default  = 0,

        /// <summary>
        /// Распаковка с проверкой
        /// </summary>
        ExtractWithValidate = 1,

        /// <summary>
        /// Только распаковка
        /// </summary>
        Extract = 2,

        /// <summary>
        /// Только проверка
        /// </summary>
        Validate = 3
    }
}
