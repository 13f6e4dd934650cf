namespace Common.Interfaces.MkDictionary
{
    /// <summary>
    /// Названия отчетов по кодам справочника.
    /// </summary>
    public interface IMkDictionaryReportNames
    {
    }
}
