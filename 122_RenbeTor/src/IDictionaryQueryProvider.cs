/*
 * Dictionary term lookup for a template: Query lists terms with an optional filter, and FindById
 * matches one value.
 */
namespace RenbeTor
{
    public interface IDictionaryQueryProvider
    {
        System.Collections.Generic.IEnumerable<TermData> Query(Template template, string dictionaryId, string filter = null);
        System.Collections.Generic.IEnumerable<TermData> FindById(Template template, string dictionaryId, string value);
    }
}
