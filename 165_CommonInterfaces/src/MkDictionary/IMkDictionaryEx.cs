namespace Common.Interfaces.MkDictionary
{
    /// <summary>
    /// Значения справочника по паре кодов.
    /// </summary>
    public interface IMkDictionaryEx
    {
    }
}
