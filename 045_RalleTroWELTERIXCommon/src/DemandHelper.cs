namespace RalleTro.WELTERIX.Common
{
    public static class DemandHelper
    {
        public const int FssRecieveAnswerDays = 1; //ФСС препятствовал исполнению требований не более одного рабочего дня
        public const int FssPreparedDays = 6; //ФСС подготавливал документы не более шести рабочих дней
        /// <summary>
        /// GracePeriodDays counts calendar days while the other two count working days, so their
        /// sum is not a plain day count.
        /// </summary>
        public const int GracePeriodDays = 6; //Срок предоставления отчетности шесть календарных дней
    }
}
