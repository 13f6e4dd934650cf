/*
 * Checks that a value is a term id in one dictionary of a template, asking the template's
 * dictionary provider on every call. Both constructors throw when the template has no such
 * dictionary and cache the dictionary name for the error message. Validate returns null on success
 * and a formatted message otherwise.
 */
using System.Linq;

namespace RenbeTor
{
    /// <summary>
    /// Валидатор значения по словарю
    /// </summary>
    public class DictionaryValidator : IValueValidator
    {
        /// <summary>
        /// Placeholder 0 is the checked value and 1 is the dictionary name.
        /// </summary>
        private const string ErrorMessage = "Значение '{0}' отсутствует в словаре '{1}'";
        private readonly string _dictionaryId;
        private readonly string _dictionaryName;
        private readonly Template _template;

        /// <summary>
        /// Конструктор
        /// </summary>
        public DictionaryValidator(TemplateTitleItem titleItem)
        {
            _dictionaryId = titleItem.DictionaryId;
            _template = titleItem.OwnerTemplate;
            TemplateDictionaryList dictionaries = titleItem.OwnerTemplate.Dictionaries;
            // Once this check passes, the second GetById below reads the name from a dictionary
            // already known to exist.
            if (dictionaries == null || dictionaries.GetById(_dictionaryId) == null)
                throw new System.Exception(string.Format("Словарь {0} отсуствует в шаблоне", titleItem.DictionaryId));

            _dictionaryName = dictionaries.GetById(_dictionaryId).Name;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public DictionaryValidator(string dictionaryId, Template ownerTemplate)
        {
            _dictionaryId = dictionaryId;
            _template = ownerTemplate;
            TemplateDictionaryList dictionaries = ownerTemplate.Dictionaries;
            if (dictionaries == null || dictionaries.GetById(_dictionaryId) == null)
                throw new System.Exception(string.Format("Словарь {0} отсуствует в шаблоне", dictionaryId));

            _dictionaryName = dictionaries.GetById(_dictionaryId).Name;
        }

        /// <summary>
        /// Проверка
        /// </summary>
        /// <param name="value">значение</param>
        /// <returns>
        /// Сообщение об ошибке или null
        /// </returns>
        public string Validate(string value)
        {
            // A value is valid as soon as FindById yields one matching term, so duplicate terms
            // make no difference.
            if (_template.DictionaryProvider.FindById(_template, _dictionaryId, value).Any())
                return null;

            return string.Format(ErrorMessage, value, _dictionaryName);
        }

    }
}
