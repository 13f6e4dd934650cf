namespace Services.Shared.Models
{
    /// <summary>
    /// Столбец сортировки списка документооборотов; страница передаёт его имя
    /// </summary>
    public enum OrderBy
    {
        None,
        Default,
        Name,
        SendDate,
        ReportingYear,
        ReportingRange,
        DepartmentCode,
        Inn,
        Kpp,
        Rns,
        Filename,
        // RPN's names of the name and file name columns
        DocFlowName = Name,
        FileName = Filename,

        // Cyrovel's sort columns, by the names that its list collector (090) matches
        DocFlowNameOrderBy,
        SendDateOrderBy,
        ReportingYearOrderBy,
        ReportingPeriodOrderBy,
        DepartmentCodeOrderBy,
        CodeOrderBy,
        FileNameOrderBy,

        // SocFund's name of the send-date column
        Date
    }
}
