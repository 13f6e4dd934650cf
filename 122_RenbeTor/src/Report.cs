/*
 * Reads a statistical report from XML and serves its data to validation and to expression
 * controls, which get the report as their runtime. The constructor reads the header attributes,
 * loads the matching template through a TemplateProvider, decodes the period, and then reads the
 * title items and sections from the same reader, in that order. The header setters raise Changed
 * only when a value really changes. Validate checks title items, cell values and duplicate
 * multiline rows, then runs the template's controls. GetSectionRows, GetSectionColumns and
 * GetValues select rows and columns into a RawMatrix of doubles, and can align them with
 * PreviousReport. CreateFileName builds a file name from template codes, OKPO, year and period.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Irony.Interpreter;
using Irony.Interpreter.Ast;
using Irony.Parsing;
using System.Linq;

namespace RenbeTor
{
    /// <summary>
    /// Представляет отчет с данными
    /// </summary>
    public class Report : IExternalRuntime
    {
        /// <summary>
        /// Name of the root element; the constructor rejects any document whose first content
        /// element has another name.
        /// </summary>
        private const string _XML_ELEMENT_NAME = "report";
        /// <summary>
        /// Attribute holding the template code, which the constructor requires and uses to fetch
        /// the template.
        /// </summary>
        private const string _codeAttrib = "code";
        /// <summary>
        /// Attribute holding the form number (idf); the constructor requires it to parse as an int.
        /// </summary>
        private const string _idfAttrib = "form";
        private const string _shifrAttrib = "shifr";
        /// <summary>
        /// Attribute holding the report year; missing or unparsable values become 0.
        /// </summary>
        private const string _yearAttrib = "year";
        /// <summary>
        /// Attribute holding the raw period, which is normally encoded as periodicity type times
        /// 100 plus period number.
        /// </summary>
        private const string _periodAttrib = "period";
        /// <summary>
        /// Attribute holding the template version, passed with the code when the template stream is
        /// requested.
        /// </summary>
        private const string _versionAttrib = "version";
        private const string _formatVersionAttrib = "format-version";

        #region Внутренние методы и классы

        /// <summary>
        /// Address of a title item: a possibly empty run of Latin letters, digits and underscores,
        /// such as "okpo_1".
        /// </summary>
        internal static readonly Regex _re_titleItemAddress = new Regex(@"^(?<fieldid>[A-Za-z0-9_]*)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Address of a whole single row, such as "[1][10][*]" for section 1, row 10.
        /// </summary>
        internal static readonly Regex _re_singleRowAddress = new Regex(@"^\[(?<sectioncode>[0-9]+)\]\[(?<rowcode>[0-9]+)\]\[\*\]$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Address of a whole row of a multi-row group by sequence number, such as
        /// "[1][10][*][][2]" for the second occurrence of row 10.
        /// </summary>
        internal static readonly Regex _re_miltiRowAddress = new Regex(@"^\[(?<sectioncode>[0-9]+)\]\[(?<rowcode>[0-9]+)\]\[\*\]\[\]\[(?<rowseqno>[0-9]+)\]$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Address of a single cell, such as "[1][10][3]"; the column code is any text up to the
        /// closing bracket.
        /// </summary>
        internal static readonly Regex _re_singleColAddress = new Regex(@"^\[(?<sectioncode>[0-9]+)\]\[(?<rowcode>[0-9]+)\]\[(?<columncode>[^\]]+)\]$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Address of a cell in a multi-row group, such as "[1][10][3][][2]": column 3 of the
        /// second occurrence of row 10.
        /// </summary>
        internal static readonly Regex _re_miltiColAddress = new Regex(@"^\[(?<sectioncode>[0-9]+)\]\[(?<rowcode>[0-9]+)\]\[(?<columncode>[^\]]+)\]\[\]\[(?<rowseqno>[0-9]+)\]$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        #endregion

        /// <summary>
        /// Group names match the named captures used in the address patterns.
        /// </summary>
        private const string _REG_ADDRESS_FIELDID = "fieldid";
        private const string _REG_ADDRESS_SECTIONCODE = "sectioncode";
        private const string _REG_ADDRESS_ROWCODE = "rowcode";
        private const string _REG_ADDRESS_COLUMNCODE = "columncode";
        private const string _REG_ADDRESS_ROWSEQNO = "rowseqno";


        /// <summary>
        /// Pattern text identical to the compiled regexes above, kept as strings in the same order:
        /// title item, row, multi-row, cell, multi-row cell.
        /// </summary>
        private const string _RES_ADDRESS_TITLE_ITEM = @"^(?<fieldid>[A-Za-z0-9_]*)$";
        private const string _RES_ADDRESS_ROW = @"^\[(?<sectioncode>[0-9]+)\]\[(?<rowcode>[0-9]+)\]\[\*\]$";
        private const string _RES_ADDRESS_MILTIROW_BY_SEQ_NO = @"^\[(?<sectioncode>[0-9]+)\]\[(?<rowcode>[0-9]+)\]\[\*\]\[\]\[(?<rowseqno>[0-9]+)\]$";
        private const string _RES_ADDRESS_COL = @"^\[(?<sectioncode>[0-9]+)\]\[(?<rowcode>[0-9]+)\]\[(?<columncode>[^\]]+)\]$";
        private const string _RES_ADDRESS_MULTICOL_BY_SEQ_NO = @"^\[(?<sectioncode>[0-9]+)\]\[(?<rowcode>[0-9]+)\]\[(?<columncode>[^\]]+)\]\[\]\[(?<rowseqno>[0-9]+)\]$";

        /// <summary>
        /// Шаблон, на основе которого заполняется отчёт
        /// </summary>
        private readonly Template _template;

        /// <summary>
        /// Template code read from the "code" attribute; a value that isn't a long aborts loading.
        /// </summary>
        private long _code;
        /// <summary>
        /// Form number from the "form" attribute; note that CreateFileName uses the template's Idf,
        /// not this one.
        /// </summary>
        private int _idf;
        private string _shifr;

        /// <summary>
        /// Report year; 0 when the attribute is absent or not an integer.
        /// </summary>
        private int _year;

        /// <summary>
        /// Periodicity type. It stays null only when the raw period is invalid and no template was
        /// loaded; PeriodType then falls back to the template or throws.
        /// </summary>
        private TemplatePeriodType? _periodType;

        /// <summary>
        ///  Код периода (требования Минфина: числовое значение от 1 до 12 в пределах календарного года)
        /// </summary>
        private int _periodNumber;

        /// <summary>
        /// Explicit override for StatekPeriodNumber; when it is null or empty the getter derives
        /// the value from the period fields.
        /// </summary>
        private string _statekPeriodNumber;

        /// <summary>
        /// Period exactly as read from XML (0 if missing). It is readonly, so it keeps the file's
        /// value even after PeriodNumber or PeriodType change.
        /// </summary>
        private readonly int _rawPeriod;

        /// <summary>
        /// Template version string; setting Version afterwards does not reload the template.
        /// </summary>
        private string _version;

        /// <summary>
        /// Title items read in the constructor; the constructor throws if the list ends up empty.
        /// </summary>
        private readonly TitleItemList _titleItems;

        /// <summary>
        /// Sections read from the reader right after the title.
        /// </summary>
        private readonly SectionList _sections;

        /// <summary>
        /// Metadata provider given to the constructor and used only to build the TemplateProvider.
        /// </summary>
        private IMetaDataProviderCyrovel _fileProviderCyrovel;

        /// <summary>
        /// Report of the previous period; GetCurrentValues and GetPreviousValues use it to align
        /// rows across periods.
        /// </summary>
        public Report PreviousReport { get; set; }

        /// <summary>
        /// Messages collected by handleStructError when structure errors are being ignored rather
        /// than thrown.
        /// </summary>
        private List<string> _structErrors = new List<string>();

        public List<string> StructErrors
        {
            get
            {
                return _structErrors;
            }
        }

        public int TemplateId
        {
            get
            {
                // With no template, the id is 0 and the guid below is Guid.Empty.
                if (_template != null)
                    return _template.Id;
                return 0;
            }
        }

        public Guid TemplateGuid
        {
            get
            {
                if (_template != null)
                    return _template.Guid;
                return Guid.Empty;
            }
        }

        public Template Template
        {
            get { return _template; }
        }

        /// <summary>
        /// Like Idf, Shifr, Year, PeriodType and PeriodNumber, the setter raises Changed only when
        /// the new value differs from the stored one.
        /// </summary>
        public long Code
        {
            get { return _code; }
            set
            {
                if (_code == value)
                    return;

                _code = value;
                onChanged();
            }
        }

        public int Idf
        {
            get { return _idf; }
            set
            {
                if (_idf == value)
                    return;

                _idf = value;
                onChanged();
            }
        }

        public string Shifr
        {
            get { return _shifr; }
            set
            {
                if (_shifr == value)
                    return;

                _shifr = value;
                onChanged();
            }
        }

        /// <summary>
        /// Unlike the other header properties, Version has no equality check and raises no Changed
        /// event.
        /// </summary>
        public string Version { get => _version; set => _version = value; }

        public int Year
        {
            get { return _year; }
            set
            {
                if (_year == value)
                    return;

                _year = value;
                onChanged();
            }
        }

        /// <summary>
        /// Тип периодичности отчёта
        /// </summary>
        public TemplatePeriodType PeriodType
        {
            // The stored type from the file wins; the template's type is used only when the file
            // gave none. With neither available the getter throws.
            get
            {
                if (_periodType.HasValue)
                    return _periodType.Value;

                if (_template != null)
                    return _template.PeriodType;

                throw new InvalidOperationException("Отчёт загружен из файла в старом формате, в котором" +
                                                    " отсутствует код отчётного периода. Помимо этого при загрузке отчёта не был" +
                                                    " указан шаблон. Поэтому невозможно получить информацию о коде периодичности.");
            }
            set
            {
                if (_periodType == value)
                    return;

                _periodType = value;
                onChanged();
            }
        }

        /// <summary>
        /// Код периода (требования Минфина: числовое значение от 1 до 12 в пределах календарного года)
        /// </summary>
        public string StatekPeriodNumber
        {
            get
            {
                // Resolution order: explicit override, then the raw value itself when it isn't a
                // valid encoded period, then the template's back-mapping of the period number,
                // then the bare number.
                if (!string.IsNullOrEmpty(_statekPeriodNumber))
                    return _statekPeriodNumber;

                // An invalid raw period is returned verbatim even when the constructor recovered a
                // period number from it. For example, raw 0 gives "0".
                if (!IsValidPeriod(_rawPeriod))
                    return _rawPeriod.ToString(CultureInfo.InvariantCulture);

                // For a valid raw period such as 403, the number 3 is passed to
                // Template.DeRecodePeriod to get the template's own period code.
                if (this.Template != null)
                    return this.Template.DeRecodePeriod(this._periodNumber);

                return this._periodNumber.ToString(CultureInfo.InvariantCulture);
            }
            set => _statekPeriodNumber = value;

        }

        /// <summary>
        /// Readonly and set only in the constructor; when false, neither loading nor the
        /// PeriodNumber setter checks the number against the periodicity.
        /// </summary>
        private readonly bool _checkPeriod = true;
        /// <summary>
        /// Код периода (требования Минфина: числовое значение от 1 до 12 в пределах календарного года)
        /// </summary>
        public int PeriodNumber
        {
            get { return _periodNumber; }
            set
            {
                // Validation compares against the current _periodType, so changing both type and
                // number requires setting PeriodType first.
                if (_periodNumber == value)
                    return;

                if (_checkPeriod)
                    ValidatePeriodNumberOrThrow(value);

                _periodNumber = value;
                onChanged();
            }
        }

        /// <summary>
        /// Код периодичности и код периода
        /// </summary>
        public int Period
        {
            get
            {
                // Zero or negative numbers are returned as they are, without the type prefix.
                if (this._periodNumber <= 0)
                    return this._periodNumber;
                // Type value times 100 plus the number; a type whose numeric value is 4 with
                // period 3 gives 403. A null type contributes 0.
                return (int)this._periodType.GetValueOrDefault() * 100 + this._periodNumber;
            }
        }

        /// <summary>
        /// The period as read from the file, before any decoding or recoding.
        /// </summary>
        public int RawPeriod
        {
            get { return _rawPeriod; }
        }

        /// <summary>
        /// Value of the "format-version" attribute, stored as read.
        /// </summary>
        public string FormatVersion { get; set; }

        public TitleItemList TitleItems
        {
            get { return _titleItems; }
        }


        public SectionList Sections
        {
            get { return _sections; }
        }

        /// <summary>
        /// OKPO is kept in the title item whose name is the template's Object. Reading and writing
        /// both pass through OkpoClass.Normalize, and both throw if there is no template or no such
        /// item.
        /// </summary>
        public string Okpo
        {
            get
            {
                if (this.Template == null)
                    throw new InvalidOperationException("Операция доступна только при наличии шаблона");

                var title = TitleItems.GetByName(this.Template.Object);
                if (title == null)
                    throw new ApplicationException(
                        string.Format("В отчёте отсутствует элемент титульного листа с идентификатором {0}",
                                      this.Template.Object));

                return OkpoClass.Normalize(title.Value);
            }
            set
            {
                if (this.Template == null)
                    throw new InvalidOperationException("Операция доступна только при наличии шаблона");

                var title = TitleItems.GetByName(this.Template.Object);
                if (title == null)
                    throw new ApplicationException(
                        string.Format("В отчёте отсутствует элемент титульного листа с идентификатором {0}",
                                      this.Template.Object));

                title.Value = OkpoClass.Normalize(value);
            }
        }

        public event EventHandler Changed;

        /// <summary>
        /// Without a template the caption shows only the code; otherwise it shows the template's
        /// OKUD and name.
        /// </summary>
        public string FormCaption
        {
            get
            {
                if (this._template == null)
                    return string.Format("форма #{0}", this._code);

                return string.Format("{0}, {1}",
                    this.Template.Okud,
                    this.Template.Name);
            }
        }

        /// <summary>
        /// Maps the period number to a term id from the template's period dictionary when its shape
        /// allows it; otherwise it returns the plain period number.
        /// </summary>
        public int GetCurrentPeriod
        {
            get
            {
                if (_template != null)
                {
                    TemplateDictionary terms = _template.Dictionaries.GetPeriodDictionary();
                    if (terms != null)
                    {
                        // The PeriodType getter cannot throw here because a template is present.
                        switch (PeriodType)
                        {
                            case TemplatePeriodType.Annual:
                                // An annual report with a single term returns that term's id,
                                // converted through its string form with Convert.ToInt32.
                                if (terms.Terms.Count == 1)
                                    return Convert.ToInt32(terms.Terms[0].Id.ToString());
                                break;
                            case TemplatePeriodType.Biannual:
                                // With two terms the ids are ordered ascending. Period 1 takes the
                                // smaller id and any other period the larger, so ids 6 and 12 give
                                // 6 for period 1 and 12 for period 2.
                                if (terms.Terms.Count == 2)
                                {
                                    int first = Convert.ToInt32(terms.Terms[0].Id.ToString());
                                    int second = Convert.ToInt32(terms.Terms[1].Id.ToString());
                                    if (first > second)
                                    {
                                        var tmp = second;
                                        second = first;
                                        first = tmp;
                                    }
                                    if (Period % 100 == 1)
                                        return first;
                                    return second;
                                }
                                break;
                            case TemplatePeriodType.Quarterly:
                                // If any of the four quarterly ids exceeds 4, the ids are taken as
                                // month numbers and the quarter is scaled by 3, so quarter 2
                                // returns 6. Ids of 1 to 4 fall through to the quarter number.
                                if (terms.Terms.Count == 4)
                                {
                                    bool nine = false;
                                    foreach (TemplateDictionaryTerm t in terms.Terms)
                                    {
                                        if (Convert.ToInt32(t.Id.ToString()) > 4)
                                        {
                                            nine = true;
                                            break;
                                        }
                                    }
                                    if (nine)
                                        return Period % 100 * 3;
                                }
                                break;
                        }
                    }

                }
                // Period % 100 equals the period number when it is positive and the number itself
                // when it is zero or negative.
                return Period % 100;
            }
        }

        /// <summary>
        /// Loads the whole report eagerly from the reader. The order matters: the code and version
        /// must be known before the template is fetched, and the template is needed to decode a
        /// non-standard period.
        /// </summary>
        public Report(XmlReader reader, IMetaDataProviderCyrovel fileProviderCyrovel, bool checkPeriod, bool ignoreStructureErrors = false)
        {
            this._fileProviderCyrovel = fileProviderCyrovel;

            if (reader == null)
                throw new ArgumentNullException("reader", "Не переданы данные для загрузки отчёта");

            // Skips the declaration, whitespace and comments so that the name check sees the root
            // element.
            reader.MoveToContent();
            if (reader.Name != _XML_ELEMENT_NAME)
                throw new ArgumentException("Документ не является отчётом");

            this._checkPeriod = checkPeriod;

            this._template = new Template();

            // Missing or non-numeric code and form attributes abort loading with a general
            // exception.
            if (!long.TryParse(reader.GetAttribute(_codeAttrib) ?? string.Empty, out this._code))
                throw new System.Exception("Не указан код шаблона");
            if (!int.TryParse(reader.GetAttribute(_idfAttrib) ?? string.Empty, out this._idf))
                throw new System.Exception("Не указан номер формы (idf)");

            this._shifr = reader.GetAttribute(_shifrAttrib);
            this._version = reader.GetAttribute(_versionAttrib);

            // The template is looked up by code and version through the provider; a failure there
            // propagates out of the constructor.
            TemplateProvider templateProvider = new TemplateProvider(this._fileProviderCyrovel);
            Template newTemplate = Template.LoadFromStream(templateProvider.GetTemplateStream(_code, this._version));
            this._template = newTemplate;

            FormatVersion = reader.GetAttribute(_formatVersionAttrib);

            if (!int.TryParse(reader.GetAttribute(_yearAttrib) ?? string.Empty, out this._year))
                this._year = 0;

            // A missing or non-numeric period is stored as raw 0, which IsValidPeriod rejects.
            if (!int.TryParse(reader.GetAttribute(_periodAttrib) ?? string.Empty, out this._rawPeriod))
                this._rawPeriod = 0;

            // A valid raw period is split directly. For example, 403 gives period number 3 and
            // type value 4.
            if (IsValidPeriod(this._rawPeriod))
            {
                _periodNumber = _rawPeriod % 100;
                _periodType = (TemplatePeriodType)((_rawPeriod - _periodNumber) / 100);
            }
            else
            {
                // Otherwise the template supplies the type, and Template.RecodePeriod maps the raw
                // value to a period number. The number is kept only if type*100+number passes
                // IsValidPeriod; otherwise it stays 0.
                _periodNumber = 0;
                if (newTemplate != null)
                {
                    _periodType = newTemplate.PeriodType;
                    var periodNumber = newTemplate.RecodePeriod(this._rawPeriod);
                    if (IsValidPeriod((int)this._periodType * 100 + periodNumber))
                        _periodNumber = periodNumber;
                }
            }

            // With checking on, the type must exist and be a defined enum value, must equal the
            // template's type, and the number must be between 1 and the type's numeric value.
            if (this._checkPeriod)
            {
                if (!this._periodType.HasValue
                    || !Enum.IsDefined(typeof(TemplatePeriodType), this._periodType))
                    throw new ArgumentException(
                        string.Format("Не известный тип периодичности отчёта {0}", this._periodType.GetValueOrDefault()),
                        "xml");

                if (this._template != null &&
                    this._template.PeriodType != this._periodType)
                    throw new ArgumentException(
                        string.Format(
                            "Тип периодичности отчёта '{0}' не соответствует типу периодичности шаблона '{1}'",
                            PeriodFormatter.GetPeriodTypeCaptionMale(PeriodType),
                            PeriodFormatter.GetPeriodTypeCaptionMale(this._template.PeriodType)
                            ));

                this.ValidatePeriodNumberOrThrow(this._periodNumber);
            }

            // ReadToDescendant moves to a "title" element when there is one. Without it the list
            // is built empty and the next check throws, so every report needs title fields.
            this._titleItems = reader.ReadToDescendant("title")
                                     ? new TitleItemList(this, reader)
                                     : new TitleItemList(this);

            if (this._titleItems.Count == 0)
                throw new System.Exception("В отчёте отсутствуют титульные поля");

            // Sections are read from the same reader position after the title;
            // ignoreStructureErrors is passed through to the section reader.
            this._sections = new SectionList(this, reader, ignoreStructureErrors);
        }

        /// <summary>
        /// The reader is disposed when loading ends, but with default XmlReader settings the stream
        /// itself is not closed and stays with the caller.
        /// </summary>
        public static Report LoadFromStream(Stream stream, IMetaDataProviderCyrovel fileProviderCyrovel, bool checkPeriod, bool ignoreStructureErrors = false)
        {
            using (XmlReader reader = XmlReader.Create(stream))
                return new Report(reader, fileProviderCyrovel, checkPeriod, ignoreStructureErrors);
        }

        /// <summary>
        /// Checks the type*100+number encoding: the value must be between 100 and 9999, its last
        /// two digits must be 1 or more and not exceed the leading part, and the leading part must
        /// be a defined TemplatePeriodType. For example, 403 passes if 4 is defined, while 400 and
        /// 405 fail.
        /// </summary>
        public static bool IsValidPeriod(int rawPeriod)
        {
            if (rawPeriod < 100 || rawPeriod > 9999)
                return false;
            var periodNumber = rawPeriod % 100;
            var periodType = (rawPeriod - periodNumber) / 100;
            if (periodNumber <= 0 ||
                periodType < periodNumber)
                return false;

            return Enum.IsDefined(typeof(TemplatePeriodType), periodType);
        }

        /// <summary>
        /// Проверяет год
        /// указанный в отчёте
        /// </summary>
        /// <param name="year">Год, за который создается отчёт</param>
        /// <returns><value>True</value>, если год корректный</returns>
        public static bool IsValidYear(int year)
        {
            // Accepts years from 1 to 9999, the range DateTime supports.
            return year > 0 && year <= 9999;
        }

        /// <summary>
        /// Заполняет титульную страницу указанным значением
        /// </summary>
        public void SetTitleValue(string name, string value)
        {
            // Names not present in the title are ignored silently. Values are trimmed, and an
            // all-whitespace value is stored as null.
            if (name == null)
                throw new ArgumentNullException("name", "Не передано имя титульного поля");

            var item = _titleItems.GetByName(name);
            if (item == null)
                return;

            if (value != null)
            {
                value = value.Trim();
                if (value.Length == 0)
                    value = null;
            }

            item.Value = value;
        }

        /// <summary>
        /// Возвращает значение указанного титульного поля
        /// </summary>
        public string GetTitleValue(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name", "Не передано имя титульного поля");

            // Returns null both for an unknown name and for an item with no value.
            var item = _titleItems.GetByName(name);
            if (item == null)
                return null;

            return item.Value;
        }

        /// <summary>
        /// Производит проверку заполнения титульного листа
        /// </summary>
        /// <returns>
        /// Результаты проверки
        /// </returns>
        public ReportValidationResult ValidateTitle()
        {
            // Uses the report's own template, so a report loaded without one fails here.
            return ValidateTitle(this.Template);
        }

        /// <summary>
        /// Производит проверку заполнения титульного листа по указанному шаблону
        /// </summary>
        /// <returns>
        /// Результаты проверки
        /// </returns>
        public ReportValidationResult ValidateTitle(Template template)
        {
            var result = new ReportValidationResult(template.Settings.Validation, template.Version);

            // Only the first message of each title item is reported, labelled with the item's
            // friendly name.
            foreach (var item in TitleItems)
            {
                var errors = item.Validate();
                if (errors.Any())
                    result.AddValidationError(new ReportValidationError(item.FriendlyName, true, errors[0], string.Empty, string.Empty, string.Empty, true));
            }

            return result;
        }

        /// <summary>
        /// Производит проверку отчета
        /// </summary>
        /// <returns>
        /// Результаты проверки
        /// </returns>
        public ReportValidationResult Validate()
        {
            // All Validate overloads end in Validate(Template, bool); the shorter forms use the
            // report's template and run controls.
            return Validate(this.Template);
        }

        /// <summary>
        /// Производит проверку отчета
        /// </summary>
        public ReportValidationResult Validate(Template template)
        {
            return this.Validate(template, false);
        }

        public ReportValidationResult Validate(bool skipControls)
        {
            return this.Validate(this.Template, skipControls);
        }

        /// <summary>
        /// Производит проверку отчета
        /// </summary>
        public ReportValidationResult Validate(Template template, bool skipControls)
        {
            // Runs in three stages: title and cell checks, then the emptiness rule, then template
            // controls. The last two can return early.
            var result = new ReportValidationResult(template.Settings.Validation, template.Version);

            var titleValidationResult = ValidateTitle();
            result.AddRange(titleValidationResult);

            // заполнен ли отчёт
            var isNotEmpty = false;

            // Reused per section and cleared at the start of each one, so duplicate multiline rows
            // are detected only within one section.
            var uniqueSectionRows = new Hashtable();

            foreach (var section in Sections)
            {
                uniqueSectionRows.Clear();

                foreach (var rows in section.Rows)
                {
                    foreach (var row in rows)
                    {
                        // Empty multiline rows are neither checked for duplicates nor validated
                        // cell by cell.
                        if (row.IsMultiline && row.IsEmpty)
                            continue;

                        if (row.IsMultiline)
                        {
                            // A second non-empty multiline row with the same FullCode (row code
                            // plus specifics) is reported as a duplicate, pointing at the row and
                            // its specifics.
                            if (uniqueSectionRows.ContainsKey(row.FullCode))
                                result.AddValidationError(
                                    new ReportValidationError(string.Empty, true,
                                        string.Format("Строка с такими идентифицирующими признаками ({0}) уже есть в отчёте",
                                                      row.FullCode), string.Empty, string.Empty, row.FriendlyAddress, true)
                                    {
                                        Section = section.Code,
                                        Row = row.Code,
                                        Specifics = row.GetSpecificsData()
                                    });
                            else
                                uniqueSectionRows.Add(row.FullCode, null);
                        }

                        foreach (var col in row.Cols)
                        {
                            // Auto-filled cells are skipped completely: not validated and not
                            // counted as filled.
                            if (col.TemplateCell != null &&
                                col.TemplateCell.InputType == TemplateSectionColumnInputType.Auto)
                                continue;

                            var errors = col.Validate();

                            // если столбец не пуст, то отчет заполнен
                            if (col.TemplateCell != null &&
                                col.TemplateCell.InputType != TemplateSectionColumnInputType.Auto &&
                                !string.IsNullOrEmpty(col.Value))
                                isNotEmpty = true;

                            if (errors.Any())
                                foreach (var errMsg in errors)
                                    result.AddValidationError(
                                        new ReportValidationError(string.Empty, true, errMsg, string.Empty, string.Empty, col.FriendlyAddress, true)
                                        {
                                            Section = section.Code,
                                            Row = row.Code,
                                            Column = col.Code,
                                            Specifics = row.GetSpecificsData()
                                        });
                        }
                    }
                }
            }

            if (!isNotEmpty)
            {
                // If the template allows empty reports, an empty one returns only the title
                // result. Cell errors are dropped and controls are not run.
                if (!template.Settings.NotEmpty)
                    return titleValidationResult;

                result.AddValidationError(new ReportValidationError(string.Empty, true, "Отчёт не может быть пустым.", string.Empty, string.Empty, string.Empty, true));
            }

            // skipControls and a Skip validation setting both stop after the structural checks.
            if (skipControls)
                return result;

            if (template.Settings.Validation == TemplateValidation.Skip)
                return result;

            // Controls are initialised and custom error texts loaded before any control runs.
            template.EnsureControlsInited();

            template.LoadCustomErrors();

            foreach (TemplateControl control in template.Controls)
            {
                // An exception from a control does not stop validation; it is recorded with
                // AddFailedControl and the loop moves on.
                try
                {
                    IExpressionRunResultRepresentation resultRepresentation;
                    var isSuccess = control.Run(this, out resultRepresentation);

                    if (!isSuccess)
                    {
                        // Detailed results are nested by section, then a key of row code plus
                        // specifics, then column, then a list of coordinates. Each coordinate
                        // yields its own error carrying the control's Left, Right and Delta
                        // values.
                        if (resultRepresentation.Errors != null)
                        {
                            if (resultRepresentation.Errors.Count > 0)
                            {
                                foreach (var errInSection in resultRepresentation.Errors)
                                {
                                    foreach (var errInRowsAndCols in errInSection.Value)
                                    {
                                        // The key is comma-separated: the first part is the row
                                        // code and the rest are specifics numbered from 1. For
                                        // example, "10,01,5" gives row 10 and specifics (1,"01")
                                        // and (2,"5"). A non-numeric first part leaves Row null.
                                        string[] keys = errInRowsAndCols.Key.Split(',');
                                        int rowNumber;
                                        bool isRowNumberParsed = int.TryParse(keys[0], out rowNumber);
                                        foreach (var errsInCols in errInRowsAndCols.Value)
                                        {
                                            foreach (var errCoords in errsInCols.Value)
                                            {
                                                int specificIndex = 1;
                                                result.AddValidationError(new ReportValidationError(control.Id.ToString(), control.IsMandatory,
                                                    String.IsNullOrEmpty(control.Error) ? control.Name : control.Error, control.RuleClause, control.ConditionClause, control.PeriodClause, false)
                                                {
                                                    Section = errInSection.Key,
                                                    Row = isRowNumberParsed ? rowNumber : (int?)null,
                                                    Specifics = keys.Skip(1).Select(a => new SpecificData(specificIndex++, a)).ToArray(),
                                                    Column = errsInCols.Key,
                                                    Left = errCoords.Left,
                                                    Right = errCoords.Right,
                                                    Delta = errCoords.Delta
                                                });
                                            }
                                        }
                                    }
                                }
                                // Once detailed errors have been added, continue skips the single
                                // generic error below.
                                continue;
                            }
                        }
                        try
                        {
                            if (resultRepresentation.AffectedRows != null)
                            {
                                if (resultRepresentation.AffectedRows.Count > 0)
                                {
                                    List<string> affectedRows = new List<string>();
                                    foreach (var errInSection in resultRepresentation.AffectedRows)
                                        affectedRows.Add("Раздел: " + errInSection.Key.ToString() + ", Строки: " + String.Join(", ", errInSection.Value.ToArray()));
                                }
                            }
                        }
                        catch (Exception e)
                        {

                        }
                        // A failed control without coordinate details yields one error, using the
                        // control's Error text or, if that is empty, its Name.
                        result.AddValidationError(new ReportValidationError(control.Id.ToString(), control.IsMandatory,
                            (String.IsNullOrEmpty(control.Error) ? control.Name : control.Error), control.RuleClause, control.ConditionClause, control.PeriodClause, false));
                    }
                }
                catch
                {
                    result.AddFailedControl(control.Id.ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Selects input rows of one section by row code and optional specific filters, pads them
        /// with rows that exist only in otherReportRows, and returns them ordered by FullCode.
        /// withoutRows is set when only blank template rows could be offered.
        /// </summary>
        public SectionRow[] GetSectionRows(int sectionCode, IList<string> rowCodes, List<ValueList> rowSpecifics, SectionRow[] otherReportRows, out bool withoutRows)
        {
            var section = this.Sections.GetByCode(sectionCode);

            // Применяется словарь с ключом FullCode и значением - список строк

            var fc = new SortedDictionary<string, List<SectionRow>>();

            withoutRows = false;

            if (section != null)
            {
                foreach (var rows in section.Rows)
                {
                    foreach (var row in rows)
                    {
                        // Only SingleInput and MultipleInput rows qualify, and only if their code
                        // is listed or the list contains "*".
                        if ((row.TemplateRow.RowType == TemplateSectionRowType.SingleInput ||
                            row.TemplateRow.RowType == TemplateSectionRowType.MultipleInput) &&
                            (rowCodes.Contains("*") ||
                            rowCodes.Contains(
                               row.Code.ToString(CultureInfo.InvariantCulture))))
                        {
                            // если строка типа множественного ввода не содержит данные, то фильтр
                            // по признакам допускает любые значения, а сама строка в выборку не попадает
                            if (row.TemplateRow.RowType == TemplateSectionRowType.MultipleInput &&
                                row.IsEmpty)
                            {
                                // An empty multiple-input row is left out of the result but forces
                                // a wildcard filter. If the caller's list is empty, it receives a
                                // {"*"} entry, which this method and later callers then see.
                                if (rowSpecifics == null)
                                    rowSpecifics = new List<ValueList>();
                                if (rowSpecifics.Count == 0)
                                    rowSpecifics.Add(new ValueList() { "*" });
                            }
                            else
                            {
                                if (rowSpecifics != null &&
                                    rowSpecifics.Count > 0)
                                {
                                    // Position i of rowSpecifics filters the (i+1)-th specific; a
                                    // list containing "*" accepts any value at that position.
                                    TemplateSectionColumn[] cols = section.TemplateSection.Columns.GetSpecificColumns();
                                    bool missed = false;
                                    for (int i = 0; i < rowSpecifics.Count; i++)
                                    {
                                        if (!rowSpecifics[i].Contains("*"))
                                        {
                                            if (row.TemplateRow.RowType == TemplateSectionRowType.MultipleInput)
                                            {
                                                // Multiple-input rows are compared by their stored
                                                // specific value at that position.
                                                if (!rowSpecifics[i].Contains(row.GetSpecific(i + 1)))
                                                {
                                                    missed = true;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (cols[i] != null)
                                                {
                                                    // Single-input rows take the value from the specific
                                                    // column's cell, or from the template default. A
                                                    // cell without its own default falls back to its
                                                    // column's default cell.
                                                    var cell = row.TemplateRow.Cells.GetByCode(cols[i].Code);
                                                    if (cell != null && cell.DefaultValue == null)
                                                        cell = cell.Column.DefaultCell;
                                                    var res = row.Cols.ContainsCode(cols[i].Code) ? row.Cols.GetByCode(cols[i].Code).Value : cell != null ? cell.DefaultValue : null;
                                                    if (!String.IsNullOrEmpty(res))
                                                    {
                                                        if (!rowSpecifics[i].Contains(res))
                                                        {
                                                            missed = true;
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // An empty specific matches only a filter that
                                                        // contains "0" or "00". A missing specific column at
                                                        // that position always rejects the row.
                                                        if (!rowSpecifics[i].Contains("0") && !rowSpecifics[i].Contains("00"))
                                                        {
                                                            missed = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    missed = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (missed)
                                    {
                                        continue;
                                    }
                                }
                                if (!fc.ContainsKey(row.FullCode))
                                    fc.Add(row.FullCode, new List<SectionRow>() { row });
                                else
                                    fc[row.FullCode].Add(row);
                            }
                        }

                    }
                }
                // When filtering by specifics, multiple-input rows found only in the other report
                // are copied as blank rows built from this section's template row with the same
                // code, with their specific values copied over. This way both reports expose the
                // same row keys.
                if (rowSpecifics != null &&
                    rowSpecifics.Count > 0 &&
                    otherReportRows != null)
                {
                    foreach (var r in otherReportRows)
                    {
                        if (r.TemplateRow.RowType == TemplateSectionRowType.MultipleInput &&
                            !fc.ContainsKey(r.FullCode))
                        {
                            if (r.TemplateRow.Code == null)
                                continue;
                            TemplateSectionRow ntr = section.TemplateSection.Rows.GetByCode((int)r.TemplateRow.Code);
                            if (ntr != null)
                            {
                                var row = new SectionRow(section, ntr);
                                for (int i = 1; i <= r.SpecificsCount; i++)
                                {
                                    var scol = row.GetSpecificColumn(i);
                                    var scol2 = r.GetSpecificColumn(i);
                                    if (scol != null && scol2 != null)
                                        scol.Value = scol2.Value;
                                }
                                if (!fc.ContainsKey(r.FullCode))
                                    fc.Add(r.FullCode, new List<SectionRow>() { row });
                                else
                                    fc[r.FullCode].Add(row);
                            }
                        }
                    }
                }
                // If nothing matched despite a specific filter, one blank row is added for every
                // matching template row, keyed by the row code, and withoutRows reports this to
                // the caller.
                if (fc.Count == 0 &&
                    rowSpecifics != null &&
                    rowSpecifics.Count > 0)
                {
                    withoutRows = true;
                    foreach (TemplateSectionRow tr in section.TemplateSection.Rows)
                    {
                        if (tr.Code != null &&
                            (rowCodes.Contains("*") ||
                            rowCodes.Contains(
                               tr.Code.Value.ToString(CultureInfo.InvariantCulture))))
                            fc.Add(tr.Code.ToString(), new List<SectionRow>() { new SectionRow(section, tr) });
                    }
                }
            }

            // Flattens the groups in key order. An unknown section yields an empty array with
            // withoutRows false.
            List<SectionRow> data = new List<SectionRow>();
            // Объединяем значения в один список строк
            foreach (var rFullCodedRowSet in fc)
            {
                var rowSet = rFullCodedRowSet.Value;
                foreach (var x in rowSet)
                    data.Add(x);
            }

            var result = new SectionRow[data.Count];
            data.CopyTo(result, 0);

            return result;
        }

        /// <summary>
        /// Returns only value columns in template order, filtered by code or "*". An unknown
        /// section gives an empty array.
        /// </summary>
        public TemplateSectionColumn[] GetSectionColumns(int sectionCode, IList<string> columnCodes)
        {
            var section = this.Sections.GetByCode(sectionCode);

            var result = new List<TemplateSectionColumn>();
            if (section != null)
            {
                foreach (TemplateSectionColumn col in section.TemplateSection.Columns)
                {
                    if (col.ColumnType == TemplateSectionColumnType.Value &&
                        (columnCodes.Contains("*") || columnCodes.Contains(col.Code)))
                        result.Add(col);
                }
            }

            return result.ToArray();
        }

        public string CreateFileName(Dictionary<string, string> additionalValues, Guid reportId, DateTime reportRegistrationDate, bool addExtension = true)
        {
            // This overload requires a real id and registration date, so the "__yyyyMMddHHmm_id"
            // suffix is always appended.
            if (reportId == Guid.Empty)
                throw new ArgumentException("reportId");

            if (reportRegistrationDate == DateTime.MinValue)
                throw new ArgumentException("reportRegistrationDate");

            return CreateFileNameWithValidatedInputArgs(additionalValues, reportId, reportRegistrationDate, addExtension);
        }

        public string CreateFileName(Dictionary<string, string> additionalValues, bool addExtension = true, bool useStatekPeriodFormat = false)
        {
            // Passes Guid.Empty and DateTime.MinValue, which makes the builder omit the
            // registration suffix.
            return CreateFileNameWithValidatedInputArgs(additionalValues, Guid.Empty, DateTime.MinValue, addExtension, useStatekPeriodFormat);
        }

        /// <summary>
        /// Builds the name from parts joined by "_": OKUD formatted as 0000000, template Idf as
        /// three digits, period type value as three digits, OKPO, year, period code, then any
        /// requested title values. Template Idf 5 and type value 4 give "_005_004".
        /// </summary>
        private string CreateFileNameWithValidatedInputArgs(Dictionary<string, string> additionalValues, Guid reportId, DateTime reportRegistrationDate, bool addExtension = true, bool useStatekPeriodFormat = false)
        {
            var result = new StringBuilder();
            Template template = this.Template;
            result.AppendFormat("{0:0000000}", template.Okud);
            result.AppendFormat("_{0:000}", template.Idf);
            result.AppendFormat("_{0:000}", (int)template.PeriodType);
            // Reading Okpo throws if the template's Object title item is missing, so file naming
            // depends on it.
            result.AppendFormat("_{0}", Okpo);
            string sPeriodYear, sPeriodCode;
            GetPeriodYearAndCode(useStatekPeriodFormat, out sPeriodYear, out sPeriodCode);
            result.AppendFormat("_{0}_{1}", sPeriodYear, sPeriodCode);
            // Extra values are appended in title item order, not dictionary order, and only for
            // keys that name a title item.
            if (additionalValues != null && additionalValues.Count > 0)
            {
                foreach (TitleItem item in TitleItems)
                {
                    if (additionalValues.ContainsKey(item.Name))
                    {
                        additionalValues.TryGetValue(item.Name, out string tiValue);
                        result.Append("_" + tiValue);
                    }
                }
            }
            if (reportId != Guid.Empty && reportRegistrationDate != DateTime.MinValue)
            {
                result.AppendFormat("__{0:yyyyMMddHHmm}", reportRegistrationDate);
                result.AppendFormat("_{0}", reportId);
            }
            if (addExtension)
                result.Append(".xml");
            return result.ToString();
        }
        /// <summary>
        /// The year is printed as is. The code is the Statek form when requested, otherwise the raw
        /// period as four digits (403 becomes "0403"). An invalid raw period is rebuilt as
        /// two-digit type plus two-digit recoded number, so type value 4 with recoded number 2
        /// gives "0402".
        /// </summary>
        public void GetPeriodYearAndCode(bool useStatekPeriodFormat, out string year, out string code)
        {
            year = Year.ToString();
            if (useStatekPeriodFormat)
                code = StatekPeriodNumber;
            else if (IsValidPeriod(_rawPeriod))
                code = _rawPeriod.ToString("0000");
            else
                code = string.Format("{0:00}{1:00}", (int)this._periodType.GetValueOrDefault(), this.Template.RecodePeriod(_rawPeriod));
        }
        /// <summary>
        /// Builds the value matrix for one section: the selected rows (FullCode split into row code
        /// and specifics) against the selected value columns, optionally merged with
        /// conditionalRows, plus filter metadata for the matrix's consumers.
        /// </summary>
        private RawMatrix<double> GetValues(
            bool current,
            int section,
            ValueList rows,
            ValueList columns,
            List<ValueList> specifics,
            SectionRow[] otherReportRows,
            List<string[]> conditionalRows
            )
        {
            var sec = _sections.GetByCode(section);

            if (sec == null)
                throw new Exception("В шаблоне отсутствует секция \"" + section.ToString() + "\"");

            bool withoutRows = false;

            var cols = GetSectionColumns(section, columns);
            // otherReportRows lets rows that exist only in the other report appear here as blank
            // rows, keeping both periods' matrices aligned.
            var rrows = GetSectionRows(section, rows, specifics, otherReportRows, out withoutRows);
            var rawSet = new List<string[]>();
            var isSpecificMax = false;
            var maxSpecificsCount = 0;
            foreach (var r in rrows)
            {
                var codes = r.FullCode.Split(',');
                // The specific count comes from the row, or otherwise from the number of extra
                // comma parts in its FullCode.
                var specificsCount = r.SpecificsCount > 0 ? r.SpecificsCount : codes.Length - 1;
                if (specificsCount > 0)
                {
                    if (maxSpecificsCount < specificsCount)
                        maxSpecificsCount = specificsCount;
                    isSpecificMax = true;
                }
                rawSet.Add(codes);
            }
            var bySpecificFilter = false;
            // Room for three specifics. A position counts as a range filter when it is "*" or
            // lists more than one value, and only positions that some selected row actually has
            // are considered.
            var specificsFilter = new bool[3];
            var newSpecificFilterCount = Math.Min(specifics.Count, maxSpecificsCount);
            if (specifics.Count > 0)
            {
                for (int i = 0; i < newSpecificFilterCount; i++)
                {
                    specificsFilter[i] = specifics[i].Contains("*") || specifics[i].Count > 1;
                    if (specificsFilter[i])
                        bySpecificFilter = true;
                }
            }
            int specificFilterCount = newSpecificFilterCount;
            // Trailing fixed positions are dropped from the count. For example, filters
            // [{"*"},{"01"}] over two-specific rows give specificsFilter [true,false,false] and
            // specificFilterCount 1.
            for (int i = newSpecificFilterCount - 1; i >= 0; i--)
            {
                if (!specifics[i].Contains("*") &&
                    specifics[i].Count <= 1)
                {
                    specificFilterCount--;
                }
                else
                    break;
            }

            // Merging with conditional rows happens only when such rows are given, at least one
            // position is a range filter, and some selected row carries specifics.
            if (conditionalRows != null && conditionalRows.Count > 0 && bySpecificFilter && isSpecificMax)
            {
                List<string> condRowCodes = new List<string>();
                for (int i = 0; i < conditionalRows.Count; i++)
                {
                    int condRowCode = 0;
                    if (Int32.TryParse(conditionalRows[i][0], out condRowCode))
                    {
                        // A conditional entry counts if its first part is a numeric row code and
                        // it either carries specifics or refers to a row that is multiple-input or
                        // sits in a section with specific columns. The first section defining that
                        // row code decides.
                        var isBreak = true;
                        if (conditionalRows[i].Length == 1)
                        {
                            isBreak = false;
                            foreach (var s in this.Sections)
                            {
                                var r = s.TemplateSection.Rows.GetByCode(condRowCode);
                                if (r != null)
                                {
                                    if (r.RowType == TemplateSectionRowType.MultipleInput ||
                                        (s.TemplateSection.Columns.HasSpecificsColumns))
                                        isBreak = true;
                                    break;
                                }
                            }
                        }
                        if (isBreak)
                        {
                            if (!condRowCodes.Contains(conditionalRows[i][0]))
                                condRowCodes.Add(conditionalRows[i][0]);
                        }
                    }
                }
                List<string> realRowCodes = new List<string>();
                for (int i = 0; i < rawSet.Count; i++)
                {
                    if (!realRowCodes.Contains(rawSet[i][0]))
                        realRowCodes.Add(rawSet[i][0]);
                }
                // When the distinct conditional row codes and the distinct real row codes are
                // equally many, they are paired by position and the conditional entries' codes are
                // overwritten in place in the caller's list.
                if (condRowCodes.Count == realRowCodes.Count)
                {
                    for (int i = 0; i < conditionalRows.Count; i++)
                    {
                        var condIndex = condRowCodes.IndexOf(conditionalRows[i][0]);
                        if (condIndex >= 0)
                            conditionalRows[i][0] = realRowCodes[condIndex];
                    }
                    // The comparer looks at the row code plus specificFilterCount positions, using
                    // the range flags, when DistinctMerge combines real and conditional keys.
                    SpecificComparer sc = new SpecificComparer() { Length = specificFilterCount + 1, SpecificFilter = specificsFilter };
                    var mergedSet = CollectionHelper.DistinctMerge(rawSet, conditionalRows, sc);
                    var tSet = new List<string[]>();
                    foreach (var ms in mergedSet)
                    {
                        // Drops merged keys whose first three specifics are all empty strings.
                        // Each fixed-value position must also equal the filter's single value;
                        // range positions, unfiltered positions and shorter keys pass.
                        if (ms.Length == 1 ||
                            ms[1] != "" ||
                            ms.Length <= 2 ||
                            ms[2] != "" ||
                            ms.Length <= 3 ||
                            ms[3] != "")
                            if (specificsFilter[0] ||
                                specifics.Count <= 0 ||
                                ms.Length < 2 ||
                                ms[1] == specifics[0][0])
                                if (specificsFilter[1] ||
                                    specifics.Count <= 1 ||
                                    ms.Length < 3 ||
                                    ms[2] == specifics[1][0])
                                    if (specificsFilter[2] ||
                                        specifics.Count <= 2 ||
                                        ms.Length < 4 ||
                                        ms[3] == specifics[2][0])
                                        tSet.Add(ms);
                    }
                    rawSet = tSet;
                }
            }

            var codesHeader = new ValueList();
            foreach (var c in cols)
                codesHeader.Add(c.Code);

            // The matrix has one line per key in rawSet and one column per selected value column;
            // WithoutRows is passed on only when conditional rows were supplied.
            var result = new RawMatrix<double>(section, rawSet, codesHeader)
            {
                WithoutRows = (conditionalRows != null && withoutRows)
            };

            // rawSet and rrows are walked together in the same order. A key matches the next
            // unconsumed real row only if its joined parts equal that row's FullCode; other keys,
            // such as those added by the merge, get a line of nulls and do not advance rowIndex.
            int tsetIndex = 0;
            int rowIndex = 0;
            // Пробегаем по выборке, заполняя значения только по FulCodes из тестовой выборки
            foreach (var set in rawSet)
            {
                SectionRow row = rowIndex < rrows.Length ? rrows[rowIndex] : null;
                bool deflt = row == null ||
                    String.Join(",", set) != row.FullCode;
                for (int i = 0; i < cols.Length; i++)
                {
                    if (deflt)
                        result[tsetIndex, i] = null;
                    else
                    {
                        var resVal = current ? row.Cols.GetByCode(cols[i].Code).Value : null;
                        // Values are parsed with the invariant culture, so "12.5" becomes 12.5.
                        // Empty or unparsable text, and every cell when current is false, becomes
                        // null.
                        result[tsetIndex, i] = !string.IsNullOrEmpty(resVal) && Double.TryParse(resVal, NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : (double?)null;
                    }
                }
                if (!deflt)
                    rowIndex++;
                tsetIndex++;
            }
            result.SpecificFilterCount = specificFilterCount;
            result.SpecificFilter = specificsFilter;
            // MultipleRows marks selections of more than one row code or of all rows.
            if (rows.Count > 1 || rows.Contains("*"))
                result.MultipleRows = true;
            result.BySpecificFilter = bySpecificFilter && isSpecificMax;
            // For each specific column, the dictionary id is stored at SpecificIndex-1: the parent
            // id when the dictionary has one, otherwise its own id. It comes from the column's
            // default cell, or else from the first selected row whose template row gives a
            // non-empty id.
            if (sec.TemplateSection.Columns.HasSpecificsColumns)
            {
                foreach (var c in sec.TemplateSection.Columns.GetSpecificColumns())
                {
                    if (c != null)
                    {
                        if (c.DefaultCell != null &&
                            c.DefaultCell.Dictionary != null)
                        {
                            result.SpecificDicts[c.SpecificIndex - 1] = String.IsNullOrEmpty(c.DefaultCell.Dictionary.ParentDictionaryId) ?
                                c.DefaultCell.DictionaryId :
                                c.DefaultCell.Dictionary.ParentDictionaryId;
                        }
                        else
                        {
                            foreach (var rc in rawSet)
                            {
                                int rowCode;
                                if (Int32.TryParse(rc[0], out rowCode))
                                {
                                    var ted = sec.TemplateSection.Rows.GetByCode(rowCode).GetDictionary(c.Code);
                                    if (ted != null)
                                    {
                                        result.SpecificDicts[c.SpecificIndex - 1] = String.IsNullOrEmpty(ted.ParentDictionaryId) ?
                                            ted.Id :
                                            ted.ParentDictionaryId;
                                        if (!String.IsNullOrEmpty(result.SpecificDicts[c.SpecificIndex - 1]))
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Получить матрицу с данными текущего периода
        /// </summary>
        public RawMatrix<double> GetCurrentValues(
            int section,
            ValueList rows,
            ValueList columns,
            List<ValueList> specifics,
            List<string[]> conditionalRows,
            bool isCrossPeriod)
        {
            // For cross-period expressions, the previous report's matching rows are passed in so
            // that rows present only last period still appear here, as blank lines. The out flag
            // is discarded.
            var r = false;
            return this.GetValues(true, section, rows, columns, specifics,
                PreviousReport != null && isCrossPeriod ? PreviousReport.GetSectionRows(section, rows, specifics, null, out r) : null, conditionalRows);
        }

        /// <summary>
        /// Получить матрицу с данными предыдущего отчетного периода
        /// </summary>
        public RawMatrix<double> GetPreviousValues(int section, ValueList rows, ValueList columns, List<ValueList> specifics, List<string[]> conditionalRows)
        {
            // Works the other way round: the previous report builds the matrix, padded with this
            // report's rows. Its own PreviousReport link is cleared first, which also changes that
            // object for later callers.
            if (PreviousReport == null)
                throw new InvalidOperationException("Не переданы данные отчёта прошлого периода");
            var r = false;
            PreviousReport.PreviousReport = null;
            return PreviousReport
                .GetValues(true, section, rows, columns, specifics, GetSectionRows(section, rows, specifics, null, out r), conditionalRows);
        }

        public List<string> GetRange(CoordSelector coordSelector, int section, string fromValue, string toValue)
        {
            return this.GetCodesRange(section, coordSelector, fromValue, toValue);
        }
        public List<string> GetFullRange(CoordSelector coordSelector, int section)
        {
            return this.GetCodesRange(section, coordSelector, null, null);
        }
        /// <summary>
        /// Row and column ranges come from the template section's value rows or columns. Specific
        /// selectors are turned into a 1-based index by their offset from Specific0, and any other
        /// selector gives an empty list.
        /// </summary>
        private List<string> GetCodesRange(int section, CoordSelector coordSelector, string from, string to)
        {
            // The section must exist in the report, not just in the template, or a general
            // exception is thrown.
            if (this._sections.GetByCode(section) == null)
                throw new Exception("В шаблоне отсутствует секция \"" + section.ToString() + "\"");
            TemplateSection templateSection = this._sections.GetByCode(section).TemplateSection;

            switch (coordSelector)
            {
                case CoordSelector.Row:
                    return templateSection.GetValueRows(from, to);
                case CoordSelector.Column:
                    return templateSection.GetValueColumns(from, to);
                case CoordSelector.Specific0:
                case CoordSelector.Specific1:
                case CoordSelector.Specific2:
                    return templateSection.GetSpecificCodes((int)coordSelector - (int)CoordSelector.Specific0 + 1, from, to);
                default:
                    return new List<string>();
            }
        }

        private void onChanged()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list even if a subscriber detaches in between.
            var eh = this.Changed;
            if (eh == null)
                return;

            eh(this, EventArgs.Empty);
        }

        /// <summary>
        /// Выполняет проверку корректности значения периода отчётности.
        /// </summary>
        /// <remarks>В случае ошибки выбрасывает исключение</remarks>
        /// <param name="periodNumber">Код периода</param>
        public void ValidatePeriodNumberOrThrow(int periodNumber)
        {
            // Accepts numbers from 1 up to the numeric value of the current type. With no type,
            // GetValueOrDefault gives 0, so every number is rejected.
            if (periodNumber <= 0)
                throw new ArgumentException(
                    string.Format("Неверное значение периода {0}, за который создаётся отчёт", periodNumber));

            if (periodNumber > (int)this._periodType.GetValueOrDefault())
                throw new ArgumentException(
                    string.Format("Номер периода {0}, за который создаётся отчёт," +
                                  " больше чем размер периодичности {1}", periodNumber, this._periodType.GetValueOrDefault()));
        }

        /// <summary>
        /// Добавляет ошибку структуры отчета.
        /// </summary>
        /// <remarks>В случае, если ignoreStructureErrors = false - выбрасывает исключение</remarks>
        /// <param name="error">Сообщение об ошибке</param>
        /// <param name="ignoreStructureErrors">Игнорировать ошибки структуры отчета</param>
        public void handleStructError(string error, bool ignoreStructureErrors = true)
        {
            // By default the message is only collected into StructErrors; passing false throws it
            // as a general exception instead.
            if (ignoreStructureErrors)
                _structErrors.Add(error);
            else
                throw new System.Exception(error);
        }
    }
}
