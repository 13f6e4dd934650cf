/*
 * Looks up the terms of a template's dictionary, either by a text filter or by term id, and
 * returns each match as a TermData pair of id text and value. Both methods give an empty sequence
 * when the template has no dictionary list or when the id names no dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenbeTor
{
    /// <summary>
    ///     Провайдер запросов к словарям по умолчанию
    /// </summary>
    public class DefaultDictionaryQueryProvider : IDictionaryQueryProvider
    {
        /// <summary>
        ///     Запрашивает содержимое словаря
        /// </summary>
        /// <param name="template">Шаблон</param>
        /// <param name="dictionaryId">Идентификатор словаря</param>
        /// <param name="filter">Фильтр содержимого</param>
        /// <returns>Перечисление терминов</returns>
        public IEnumerable<TermData> Query(Template template, string dictionaryId, string filter = null)
        {
            // Query is an iterator, so these checks and the lookup run only when the caller starts
            // enumerating, not at call time.
            TemplateDictionaryList dictionaries = template.Dictionaries;
            if (dictionaries == null)
                yield break;

            TemplateDictionary dictionary = dictionaries.GetById(dictionaryId);
            if (dictionary == null)
                yield break;

            // A null or empty filter returns every term of the dictionary.
            if (string.IsNullOrEmpty(filter))
            {
                foreach (TemplateDictionaryTerm d in dictionary.Terms)
                    yield return new TermData(d.Id.ToString(), d.Value);
            }
            else
            {
                // Otherwise a term matches when the filter is an ordinal, case-sensitive substring
                // of its value or of its id text; for example filter "12" matches a term whose id
                // text is "120".
                IEnumerable<TemplateDictionaryTerm> terms =
                    from term in dictionary.Terms
                    where term.Value.Contains(filter) || term.Id.ToString().Contains(filter)
                    select term;

                foreach (TemplateDictionaryTerm d in terms)
                    yield return new TermData(d.Id.ToString(), d.Value);
            }
        }

        /// <summary>
        ///     Запрашивает содержимое словаря
        /// </summary>
        /// <param name="template">Шаблон</param>
        /// <param name="dictionaryId">Идентификатор словаря</param>
        /// <param name="value">Идентификатор термина</param>
        /// <returns>Перечисление терминов</returns>
        public IEnumerable<TermData> FindById(Template template, string dictionaryId, string value)
        {
            // The value is wrapped in a TermId first, and terms are compared to it with Equals
            // rather than by their text.
            var id = new TermId(value);
            TemplateDictionaryList dictionaries = template.Dictionaries;
            if (dictionaries == null)
                return new TermData[0];

            TemplateDictionary dictionary = dictionaries.GetById(dictionaryId);
            if (dictionary == null)
                return new TermData[0];

            // This returns a deferred LINQ query, so the match runs again each time the result is
            // enumerated.
            return dictionary.Terms.Where(a => a.Id.Equals(id)).Select(a=> new TermData(a.Id.ToString(), a.Value));
        }
    }
}
