using ZalneTro.Abstractions.Abstract;

namespace Common.Interfaces.MkDictionary
{
    /// <summary>
    /// Значения справочника по паре кодов.
    /// </summary>
    public interface IMkDictionaryEx
    {
        string GetValue(DepartmentType department, string key, string key2);
    }
}
