/*
 * Holds the string value of a cell or title field and checks it against a list of IValueValidator
 * instances. The Value setter normalizes input: blank text becomes null, and text is trimmed
 * unless the container is a SectionCol whose template cell has a dictionary. Title items get their
 * validators eagerly in InitValidators, from FieldValidators and the owner template. Section cells
 * build theirs lazily in AssertInitialized, from the template cell's validation type and format.
 * Validate applies only the mandatory rule to null; otherwise it collects every non-null validator
 * message, prefixed with the friendly address and name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace RenbeTor
{
    /// <summary>
    /// Subclasses supply Address; SectionCol gets special handling through type tests in the
    /// setter, Validate and AssertInitialized.
    /// </summary>
    public abstract class ValueContainer
    {
        /// <summary>
        /// Normalized by the Value setter, but the constructors write it directly without trimming
        /// or blank-to-null conversion.
        /// </summary>
        protected string _value;
        /// <summary>
        /// Read only when the checked value is null. It is set for specific or Mandatory cells, and
        /// for a title field matching the template's Object.
        /// </summary>
        protected bool _isMandatory;
        /// <summary>
        /// Null means validators are not yet built; an empty list means they are built and nothing
        /// will be checked.
        /// </summary>
        protected List<IValueValidator> _validators;

        [XmlIgnore]
        public abstract string Address { get; }

        /// <summary>
        /// Возвращает или задает значение. Пустая строка приводится к null.
        /// </summary>
        [XmlIgnore]
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Whitespace-only input such as "  " becomes null, so the mandatory check treats
                // it as empty.
                if (value != null && value.Trim() == String.Empty)
                    value = null;

                if (value != null)
                {
                    var cell = this as SectionCol;

                    // Trimming is skipped only for dictionary-backed SectionCol cells: " a " stays
                    // " a " there but becomes "a" elsewhere.
                    if (cell == null || cell.TemplateCell == null || cell.TemplateCell.Dictionary == null)
                        value = value.Trim();
                }

                if (_value == value)
                    return;

                _value = value;
            }
        }

        [XmlIgnore]
        public virtual string FriendlyName
        {
            // Defaults to Address; FormatMessage puts it in front of every error message.
            get { return Address; }
        }

        /// <summary>
        /// Признак дополнительной валидации по быстрым словарям.
        /// </summary>
        public bool IsValidatedByDictionary { get; private set; }

        /// <summary>
        /// Set only for VldFilter cells, so subclasses can reach that validator directly; null
        /// otherwise.
        /// </summary>
        protected FilterValidator FilterValidator { get; private set; }

        /// <summary>
        /// Leaves _validators null, so they are built lazily on the first Validate call.
        /// </summary>
        protected ValueContainer() { }

        /// <summary>
        /// Validators also stay unbuilt here and are created lazily by AssertInitialized.
        /// </summary>
        protected ValueContainer(string value)
        {
            IsValidatedByDictionary = false;
            _value = value;
        }

        /// <summary>
        /// Builds validators eagerly, so the later AssertInitialized call inside Validate returns
        /// at once.
        /// </summary>
        protected ValueContainer(string value, TemplateTitleItem templateTitleItem)
        {
            IsValidatedByDictionary = false;
            _value = value;
            InitValidators(templateTitleItem);
        }

        /// <summary>
        /// Проверяет <paramref name="value"/> на корректность. Не меняет поле Value контейнера.
        /// </summary>
        /// <param name="value">Значение для проверки.</param>
        /// <returns>Пустой список, если все корректно. Иначе список сообщений об ошибках.</returns>
        public List<string> Validate(string value, bool isMandatoryApplicable)
        {
            var result = new List<string>();
            // Must come first: it builds _validators and _isMandatory before either is read below.
            AssertInitialized();

            // Repeats the setter's blank-to-null rule, because the checked string need not be the
            // stored value.
            if (value != null && value.Trim() == String.Empty)
                value = null;

            // When false, only the null-mandatory error is suppressed; validators still run on
            // non-null values.
            var skipCheckMandatory = !isMandatoryApplicable;
            var scol = this as SectionCol;

            string prefix = "";
            if (scol != null)
            {
                // Example: a FriendlyAddress of " R1 C2 " gives the prefix "R1 C2. ".
                prefix = scol.FriendlyAddress.Trim() + ". ";
            }

            // A null value stops here, so format and content validators never see null; only the
            // mandatory rule applies.
            if (value == null)
            {
                if (_isMandatory && !skipCheckMandatory)
                {
                    const string mandatoryErrorMessage = "Поле обязательно для заполнения";
                    result.Add(FormatMessage(prefix + mandatoryErrorMessage));
                }
                return result;
            }

            if (_validators == null)
                return result;

            // All validators run and their messages accumulate, each shaped as "FriendlyName:
            // prefix message", instead of stopping at the first failure.
            foreach (var validator in _validators)
            {
                string message;
                if ((message = validator.Validate(value)) != null)
                    result.Add(FormatMessage(prefix + message)); // any non-null string means validation error
            }

            return result;
        }

        /// <summary>
        /// Checks the stored value with the mandatory rule applied.
        /// </summary>
        public List<string> Validate()
        {
            return Validate(_value, true);
        }
        
        /// <summary>
        /// Производит ленивую инициализацию.
        /// </summary>
        protected void AssertInitialized()
        {
            // A non-null list marks initialization as done, including lists set by the title-item
            // constructor.
            if (_validators != null)
                return;

            // Assigned before the early returns, so a non-SectionCol container or a cell without a
            // template cell ends up with an empty list and never retries.
            _validators = new List<IValueValidator>();
            var c = this as SectionCol;
            if (c == null)
                return;
            if (c.TemplateCell == null)
                return;

            // Exceptions while building validators are swallowed; validators added before the
            // failure stay, and the mandatory step below still runs.
            try
            {
                // At most one content validator per type: Dictionary and VldRange need a non-empty
                // id or clause, VldEnum is added unconditionally, and None adds nothing.
                switch (c.TemplateCell.ValidationType)
                {
                    case TemplateValidationType.Dictionary:
                        if (!String.IsNullOrEmpty(c.TemplateCell.DictionaryId))
                            AddValidator(new DictionaryValidator(c.TemplateCell.DictionaryId, c.TemplateCell.OwnerTemplate));
                        break;
                    case TemplateValidationType.VldRange:
                        if (!String.IsNullOrEmpty(c.TemplateCell.ValidationClause))
                            AddValidator(new RangeValidator(c.TemplateCell.ValidationClause));
                        break;
                    case TemplateValidationType.VldEnum:
                            AddValidator(new EnumValidator(c.TemplateCell.ValidationClause));
                        break;
                    case TemplateValidationType.VldApplication:
                        // Application and filter cells are flagged for extra dictionary
                        // validation.
                        IsValidatedByDictionary = true;
                        AddValidator(new ApplicationValidator(c.TemplateCell));
                        break;
                    case TemplateValidationType.VldFilter:
                        IsValidatedByDictionary = true;
                        FilterValidator = new FilterValidator(c);
                        AddValidator(FilterValidator);
                        break;
                }
                // The format check follows the type-specific validator for any validation type,
                // but only when Format is non-empty.
                AddFormatValidator(c.TemplateCell.Format);
            }
            catch
            { }

            // Mandatory when SpecificIndex is positive or the input type is Mandatory; for
            // example, index 0 with Optional input stays optional.
            if (c.SpecificIndex <= 0 && c.TemplateCell.InputType != TemplateInputType.Mandatory) return;

            _isMandatory = true;
        }


        private void AddFormatValidator(string format)
        {
            if (String.IsNullOrEmpty(format))
                return;

            AddValidator(new FormatValidator(format));
        }

        private void AddValidator(IValueValidator validator)
        {
            if (_validators == null)
                _validators = new List<IValueValidator>();

            _validators.Add(validator);
        }

        /// <summary>
        /// Example: FriendlyName "A1" and message "x" give "A1: x"; with an empty FriendlyName the
        /// message is returned unchanged.
        /// </summary>
        private string FormatMessage(string message)
        {
            var sb = new StringBuilder();
            if (!String.IsNullOrEmpty(FriendlyName))
                sb.AppendFormat("{0}: ", FriendlyName);

            sb.Append(message);

            return sb.ToString();
        }
        
        /// <summary>
        /// Static map from field-id substring to a validator; the instances are shared by every
        /// container. A null entry contributes no check, and InitValidators keeps searching past
        /// it.
        /// </summary>
        internal static Dictionary<string, IValueValidator> FieldValidators = new Dictionary<string, IValueValidator>
        {
             { "okpo", new RegularExpressionValidator("^[0-9]{1,14}$", "Код ОКПО должен содержать только цифры, от 1 до 14 знаков (включая лидирующие нули)") }
            ,{ "okato", new RegularExpressionValidator(@"^[0-9]{2,11}$", "Код ОКАТО должен содержать только цифры, от 2 до 11 знаков (включая лидирующие нули)") }
            ,{ "okved", new RegularExpressionValidator(@"^([0-9]{2})(\.[0-9]{2}){0,1}(\.[0-9]{1,2}){0,1}$", "Код ОКВЭД должен содержать только цифры и точки, от 2 до 8 знаков, в формате xx.xx.xx") }
            ,{ "okfs", new RegularExpressionValidator(@"^[1-9][0-9]$", "Код ОКФС должен содержать ровно две цифры, без лидирующих нулей") }
            ,{ "okcm", new RegularExpressionValidator(@"^[0-9]{1,3}$", "Код ОКСМ должен содержать только цифры, от 1 до 3 знаков (включая лидирующие нули)") }
            ,{ "name", null }
            ,{ "phone", null }
            ,{ "leader_fio", null }
            ,{ "responsible_fio", null }
            ,{ "responsible_post", null }
        };
        
        /// <summary>
        /// Each title item starts with MandatoryValidator and then gets at most one code check: a
        /// key contained in FieldId, ignoring case, with a non-null entry. For example, "OKPO_code"
        /// contains "okpo" and gets the digit check.
        /// </summary>
        protected void InitValidators(TemplateTitleItem templateTitleItem)
        {
            _validators = new List<IValueValidator>() { new MandatoryValidator() };
            foreach (var key in FieldValidators.Keys)
            {
                if (templateTitleItem.FieldId
                    .IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0
                 && FieldValidators[key] != null)
                {
                    _validators.Add(FieldValidators[key]);
                    break;
                }
            }

            // A count of 1 means no code check matched; if the field is the template's Object, it
            // gets the OKPO check and becomes mandatory.
            if (templateTitleItem.FieldId == templateTitleItem.OwnerTemplate.Object
                && _validators.Count == 1)
            {
                _validators.Add(FieldValidators["okpo"]);
                _isMandatory = true;
            }
            
            // A dictionary check is added only when the template actually holds the named
            // dictionary, so an unknown id is ignored rather than failing.
            if (!String.IsNullOrEmpty(templateTitleItem.DictionaryId)
                && templateTitleItem.OwnerTemplate.Dictionaries != null
                && templateTitleItem.OwnerTemplate.Dictionaries.GetById(templateTitleItem.DictionaryId) != null)
            {
                _validators.Add(new DictionaryValidator(templateTitleItem));
            }
            
        }
    }
}
