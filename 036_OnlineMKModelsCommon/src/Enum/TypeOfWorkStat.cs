namespace OnlineMK.Models.Common.Enum
{
    /// <summary>
    /// Тип работы ФК
    /// </summary>
    public enum TypeOfWorkStat
    {
        /// <summary>
        /// Работа с входными данными
        /// </summary>
        WorkWithInputData,

        /// <summary>
        /// Работа с выходными данными
        /// </summary>
        WorkWithOutPutDate
    }
}
