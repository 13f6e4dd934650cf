namespace CommonModule.Reglament.Department.Fss.Edo.ErrorFss
{
    /// <summary>
    /// Транзакции документооборота "ОшибкаОбработкиПакета" (код 2).
    /// </summary>
    public enum ErrorFssTransType
    {
        /// <summary>
        /// 1 - уведомлениеОбОшибке
        /// </summary>
        FormF = 1
    }
}
