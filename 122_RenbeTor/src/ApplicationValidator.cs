/*
 * Checks that a value's term id exists both in a dictionary and in its application, another
 * dictionary of the same template. It returns null on success and a formatted error message
 * otherwise.
 */
using System;

namespace RenbeTor
{
    public class ApplicationValidator:IValueValidator
    {
        private const string ErrorMessage = "Значение '{0}' отсутствует в приложении '{1}' к '{2}'";
        private readonly TemplateDictionary _dictionary;
        private readonly TemplateDictionary _application;

        /// <summary>
        /// Resolves both dictionaries from the cell's owner template: DictionaryId names the
        /// dictionary and ValidationClause names the application. It throws if either one is
        /// missing.
        /// </summary>
        public ApplicationValidator(TemplateSectionColumnDefaultCell cell)
        {
            var dictionaries = cell.OwnerTemplate.Dictionaries;
            var dictiId = cell.DictionaryId;
            var appId = cell.ValidationClause;
            if (dictionaries == null || (_dictionary = dictionaries.GetById(dictiId)) == null)
                throw new Exception(string.Format("Словарь {0} отсуствует в шаблоне", dictiId));
            if ((_application = dictionaries.GetById(appId)) == null)
                throw new Exception(string.Format("Приложение {0} отсуствует в шаблоне", appId));
        }

        public ApplicationValidator(TemplateDictionary dictionary, TemplateDictionary application)
        {
            _dictionary = dictionary;
            _application = application;
        }

        /// <summary>
        /// The value is turned into a TermId and must be present in both term sets; failing either
        /// check gives the same message.
        /// </summary>
        public string Validate(string value)
        {
            var id = new TermId(value);
            if (_dictionary.Terms.ContainsId(id) && _application.Terms.ContainsId(id))
            {
                return null;
            }
            return string.Format(ErrorMessage, value, _application.Name, _dictionary.Name);
        }
    }
}
