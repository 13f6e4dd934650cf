namespace Common.Interfaces.MkDictionary
{
    /// <summary>
    /// Читатель справочника по кодам.
    /// </summary>
    public interface IMkDictionaryReader
    {
    }
}
