namespace Router.Interfaces.Const
{
    /// <summary>
    /// string.Format with fewer than two arguments throws FormatException here.
    /// </summary>
    public static class ErrorTextConst
    {
        /// <summary>
        /// Базовый текст для технической ошибки.
        /// </summary>
        /// <remarks>{0} - Имя операции, №{1} - Ошибка</remarks>
        public static string BaseTechnicalError { get => "При попытке {0}, произошла неожиданная ошибка. Текст ошибки:\n{1}"; }
    }
}
