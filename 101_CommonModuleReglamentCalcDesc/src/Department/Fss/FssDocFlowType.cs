namespace CommonModule.Reglament.Department.Fss
{
    /// <summary>
    /// Типы документооборота ФСС, значение - код по регламенту (кодТипаДокументооборота).
    /// Каждый код назван несколькими именами, которыми его называют шаги конвейера.
    /// </summary>
    public enum FssDocFlowType
    {
        /// <summary>
        /// 2 - ОшибкаОбработкиПакета
        /// </summary>
        ErrorFssNotification = 2,
        FssErrorDecl = 2,
        FSSErr = 2,

        /// <summary>
        /// 6 - ПодпискаФСС
        /// </summary>
        SubNotice = 6,
        FssSubDecl = 6,
        SubNotify = 6,
        SubNoticeEdoExchFss = 6,

        /// <summary>
        /// 7 - ИзвещениеФСС
        /// </summary>
        NotifyFss = 7,
        FssNotifyDecl = 7,
        FssNonFinancial = 7,
        Fss_7 = 7,

        /// <summary>
        /// 8 - ЗапросСообщенияФСС
        /// </summary>
        RequestMessagesFss = 8,
        FssReqInfDecl = 8,
        RequestMessageFss = 8,
        FssNonFinancialMessageForms = 8,
        Fss_8 = 8
    }
}
