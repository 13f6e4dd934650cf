using ZalneTro.Abstractions.Abstract;

namespace Common.Interfaces.MkDictionary
{
    /// <summary>
    /// Названия периодов отчетности по кодам справочника.
    /// </summary>
    public interface IMkDictionaryPeriodNames
    {
        string GetName(DepartmentType departmentType, string id);
    }
}
