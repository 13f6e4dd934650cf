using ZalneTro.Abstractions.Abstract;

namespace Common.Interfaces.MkDictionary
{
    /// <summary>
    /// Названия отчетов по кодам справочника.
    /// </summary>
    public interface IMkDictionaryReportNames
    {
        string GetName(DepartmentType departmentType, string id);
    }
}
