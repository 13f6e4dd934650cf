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
        Date
    }
}
