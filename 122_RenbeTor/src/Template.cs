/*
 * Represents a reporting form template that is read from a validated archive, serialized to XML
 * under the metaForm root, and queried for its version and its period dictionary. Every public
 * loader goes through LoadTemplate, which validates the archive with TemplateLoader, rewinds the
 * stream and then loads it, so the stream must be seekable. After deserialization,
 * UpdateInternalLinks restores the owner references of dictionaries, controls, sections and title
 * items, and EnsureControlsInited builds control expressions on demand. GetRecoderMap maps period
 * codes onto consecutive numbers, and GetPeriodDictionary, RecodePeriod and DeRecodePeriod all use
 * it. Only GetPeriodDictionary keeps its result between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RenbeTor
{
    /// <summary>
    /// Класс-оболочка, абстрактное представление формы.
    /// </summary>
    [XmlRoot("metaForm")]
    public class Template
    {
        /// <summary>
        /// Кодировка без BOM.
        /// </summary>
        public static readonly Encoding DefaultEncoding = new UTF8Encoding(false);
        /// <summary>
        /// Ошибка в эталонном хэше.
        /// </summary>
        public const string EtalonErrorMessage = "Ошибка в эталонном хэше формы. \r\n" +
                                                 "Невозможно получить хэш из БД, либо хранится некорректная версия хэша.";
        /// <summary>
        /// Ошибка в сравниваемом хэше.
        /// </summary>
        public const string CompareErrorMessage = "Ошибка в сравниваемом хэше формы. \r\n" +
                                                  "Невозможно получить хэш из загружаемого шаблона из-за нарушений, либо отсутствия структуры шаблона.";
        // формат версии/даты (по умолчанию)
        /// <summary>
        /// Формат даты версии шаблона.
        /// </summary>
        public const string VersionDateFormat = "dd-MM-yyyy";

        /// <summary>
        /// Id and Guid are left out of the XML form, so a deserialized template has them at their
        /// default values until something assigns them.
        /// </summary>
        [XmlIgnore]
        public int Id { get; set; }

        [XmlIgnore]
        public Guid Guid { get; set; }

        // настройки заполнения
        private TemplateSettings _settings;

        [XmlElement("settings")]
        public TemplateSettings Settings
        {
            get
            {
                // Created lazily so Settings never returns null, even when the XML has no settings
                // element.
                return _settings ?? (_settings = new TemplateSettings());
            }
            set
            {
                // Assigning null stores a fresh instance instead, which keeps the getter's
                // non-null rule.
                _settings = value ?? new TemplateSettings();
            }
        }

        /// <summary>
        /// Ссылка на провайдер данных.
        /// </summary>
        public IDictionaryQueryProvider DictionaryProvider
        {
            // Not stored per template: each instance returns the shared provider from
            // TemplateConfiguration, so changing it there affects every template.
            get { return TemplateConfiguration.DictionaryQueryProvider; }
        }

        /// <summary>
        /// Заголовок страницы
        /// </summary>
        [XmlArrayItem("item")]
        [XmlArray("title")]
        public TemplateTitleItemList TitleItems { get; set; }

        /// <summary>
        /// Секции.
        /// </summary>
        [XmlArray("sections")]
        [XmlArrayItem("section")]
        public TemplateSectionList Sections { get; set; }

        /// <summary>
        /// Контрольные соотношения.
        /// </summary>
        [XmlArrayItem("control")]
        [XmlArray("controls")]
        public TemplateControlList Controls { get; set; }

        /// <summary>
        /// Словари.
        /// </summary>
        [XmlArrayItem("dic")]
        [XmlArray("dics")]
        public TemplateDictionaryList Dictionaries { get; set; }

        /// <summary>
        /// Идентификатор формы.
        /// </summary>
        [XmlAttribute("code")]
        public long Code { get; set; }

        /// <summary>
        /// Сурогат для сохранения периодичности.
        /// </summary>
        [XmlAttribute("idp")]
        public int IdpSurrogate;

        /// <summary>
        /// Периодичность. 
        /// </summary>
        [XmlIgnore]
        public TemplatePeriodType PeriodType
        {
            // The enum property is XmlIgnore, so its value travels as an integer through the idp
            // attribute in IdpSurrogate. Any integer in the XML is accepted, because an
            // int-to-enum cast does not validate the value.
            get { return (TemplatePeriodType)IdpSurrogate; }
            set { IdpSurrogate = (int)value; }
        }

        /// <summary>
        /// Идентификатор формы по ОКУД.
        /// </summary>
        [XmlAttribute("idf")]
        public int Idf { get; set; }

        /// <summary>
        /// Шифр.
        /// </summary>
        [XmlAttribute("shifr")]
        public string Shifr { get; set; }

        /// <summary>
        /// Наименование формы.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Объект отчетности.
        /// </summary>
        [XmlAttribute("obj")]
        public string Object { get; set; }

        /// <summary>
        /// Оригинальный последний код ОКУД
        /// </summary>
        [XmlAttribute("OKUD")]
        public int Okud { get; set; }

        /// <summary>
        /// Версия шаблона.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Версия формата шаблона.
        /// </summary>
        [XmlAttribute("format-version")]
        public string FormatVersion { get; set; }

        /// <summary>
        /// Threshold, in characters of a dictionary's outer XML, above which
        /// TemplateDictionary.ReadXml packs or skips the body instead of parsing it at once. It is
        /// static, so it applies to all templates.
        /// </summary>
        public static int SmallDictionarySize
        {
            get { return _smallDictionarySize; }
            set { _smallDictionarySize = value; }
        }

        /// <summary>
        /// The default threshold is 4096 characters.
        /// </summary>
        private static int _smallDictionarySize = 4 * 1024;
        /// <summary>
        /// Cache for GetPeriodDictionary. It is filled on the first call and is not reset anywhere
        /// in this class.
        /// </summary>
        private TemplateDictionary _recodedPeriodDictionary;

        /// <summary>
        /// Lock object and flag for the double-checked initialisation in EnsureControlsInited.
        /// </summary>
        [XmlIgnore]
        private readonly object _initControlsSyncObj = new object();
        [XmlIgnore]
        private bool _controlsInited;

        #region Loading

        /// <summary>
        /// Загрузить и проверить архив rpajr.
        /// </summary>
        /// <param name="inputStream">Rpajr архив</param>
        /// <returns>Объект form</returns>
        private static Template LoadTemplate(Stream inputStream)
        {
            // проверяем архив
            TemplateLoader loader = new TemplateLoader();
            // Validation problems are reported as FormatException. A FormatException from the
            // check passes through unchanged, and any other exception is wrapped, so callers only
            // need to catch one type.
            try
            {
                string errors;
                // проверяем возможность загрузки
                if (!loader.CanLoad(inputStream, out errors))
                    throw new FormatException("Ошибки при проверке формата шаблона: " + errors);
            }
            catch (FormatException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FormatException("Ошибка при проверке корректности шаблона", ex);
            }

            // загружаем шаблон
            inputStream.Seek(0, SeekOrigin.Begin);
            // CanLoad has consumed the stream, which the seek above rewinds to the start. A
            // non-seekable stream passed to LoadFromStream therefore fails at that seek.
            return loader.Load(inputStream);
        }

        /// <summary>
        /// Загрузить и проверить архив rpajr.
        /// </summary>
        /// <param name="fileName">Имя файла Rpajr</param>
        /// <returns>Объект form</returns>
        public static Template LoadFromFile(string fileName)
        {
            // The file stays open only while loading; the using block disposes it even when
            // validation throws.
            using (FileStream fstream = File.OpenRead(fileName))
            {
                return LoadTemplate(fstream);
            }
        }

        /// <summary>
        /// Загрузить и проверить архив rpajr.
        /// </summary>
        /// <param name="stream">Поток, содержащий архив</param>
        /// <returns>Объект form</returns>
        public static Template LoadFromStream(Stream stream)
        {
            // The caller's stream is passed on as it is; it stays owned by the caller and is not
            // disposed here.
            return LoadTemplate(stream);
        }

        /// <summary>
        /// Загрузить и проверить архив rpajr.
        /// </summary>
        /// <param name="bytes">Массив, с архивом</param>
        /// <returns>Объект form</returns>
        public static Template LoadFromBytes(byte[] bytes)
        {
            // Null or empty input is rejected before validation, with InvalidOperationException
            // rather than the FormatException used for malformed content.
            if (bytes == null || bytes.Length == 0)
                throw new InvalidOperationException("Передано пустое тело шаблона");

            using (var stream = new MemoryStream(bytes))
            {
                return LoadFromStream(stream);
            }
        }
        #endregion
        #region GetXml

        /// <summary>
        /// One serializer for the Template type is shared by every call, so the costly
        /// XmlSerializer construction happens once.
        /// </summary>
        private static readonly XmlSerializer sTemplateSerializer = new XmlSerializer(typeof(Template));

        public XmlDocument GetXmlDocument()
        {
            XmlDocument xmlDoc = new XmlDocument();

            using (var output = new MemoryStream())
            {
                // Serialize closes the MemoryStream through the writer, but ToArray still works on
                // a closed MemoryStream. The bytes are therefore copied into a second stream that
                // XmlDocument.Load can read.
                xmlDoc.Load(new MemoryStream(Serialize(output).ToArray()));
            }

            return xmlDoc;
        }

        public string GetXmlString()
        {
            // The bytes were written with the BOM-less DefaultEncoding and are decoded with it, so
            // the string does not begin with a BOM character.
            return DefaultEncoding.GetString(GetXmlBytes());
        }

        public byte[] GetXmlBytes()
        {
            using (MemoryStream output = new MemoryStream())
            {
                return Serialize(output).ToArray();
            }
        }

        private MemoryStream Serialize(MemoryStream output)
        {
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
            // default xsi and xsd namespace declarations to the root element.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);

            // Disposing the writer flushes it and also closes output. Callers then read the data
            // with ToArray, which is allowed on a closed MemoryStream.
            using (XmlTextWriter writer = new XmlTextWriter(output, DefaultEncoding))
            {
                sTemplateSerializer.Serialize(writer, this, ns);
            }

            // Returns the same stream it was given, now closed.
            return output;
        }

        #endregion

        #region Version
        /// <summary>
        /// Сравнить версию с заданной версией.
        /// </summary>
        /// <param name="newVersion">Версия, с которой необходимо сравнить</param>
        /// <returns>
        /// -1 (текущая версия ниже заданной), 
        /// 0 (текущая версия равна заданной), 
        /// 1 (текущая версия выше заданной)
        /// </returns>
        public int CheckIfCurrentVersionGreater(string newVersion)
        {
            // This template's Version is the old side, so a malformed Version here throws
            // ApplicationException from ParseVersion.
            return CheckIfCurrentVersionGreater(Version, newVersion);
        }

        /// <summary>
        /// Сравнить текущую (старую) версию с новой версией.
        /// </summary>
        /// <param name="oldVersion">Старая версия (как правило текущая)</param>
        /// <param name="newVersion">Версия, с которой нужно сравнить</param>
        /// <returns>-1 (старая версия ниже), 0 (старая версия равна), 1 (старая версия выше)</returns>
        public static int CheckIfCurrentVersionGreater(string oldVersion, string newVersion)
        {
            // An unparsable or null newVersion becomes DateTime.MinValue instead of failing, so
            // any valid current version then compares as greater and the result is 1. The null
            // format provider means the current culture's format info is used. The format has no
            // time part, so two strings naming the same day return 0.
            DateTime newReportDateTime;

            // парсим новую (присланную) дату версии в соответствии с форматом версии шаблона
            if (!DateTime.TryParseExact(newVersion, VersionDateFormat, null, DateTimeStyles.None, out newReportDateTime))
                newReportDateTime = DateTime.MinValue;

            // если текущая дата версии равна присланной - вовзращаем 0
            DateTime curReportDateTime = ParseVersion(oldVersion);
            if (curReportDateTime == newReportDateTime)
                return 0;

            // сравниваем времена и возвращаем результат
            return curReportDateTime > newReportDateTime ? 1 : -1;
        }

        /// <summary>
        /// Парсит дату версии
        /// </summary>
        /// <param name="version">дата версии в формате dd-MM-yyyy</param>
        /// <returns></returns>
        public static DateTime ParseVersion(string version)
        {
            DateTime curReportDateTime;
            
            // The exact format needs a two-digit day, a two-digit month and a four-digit year
            // separated by hyphens. Anything else, including null, raises ApplicationException
            // naming the value.
            if (!DateTime.TryParseExact(version, VersionDateFormat, null, DateTimeStyles.None, out curReportDateTime))
            {
                throw new ApplicationException(string.Format("Неверное значение версии шаблона ('{0}'). Ожидался формат '{1}'", version, VersionDateFormat));
            }

            return curReportDateTime;
        }

        #endregion

        #region GetPeriodDictionary

        /// <summary>
        /// Result of analysing the period dictionary. CanRecode false means the dictionary is
        /// unusable and the default one applies. NeedRecode false means its ids are used as they
        /// are. Map links each new consecutive number to the original id string.
        /// </summary>
        private class PeriodsRecodingMap
        {
            public Dictionary<int, string> Map { get; private set; }

            public bool CanRecode { get; set; }

            public bool NeedRecode { get; set; }

            public PeriodsRecodingMap()
            {
                Map = new Dictionary<int, string>();
            }
        }

        /// <summary>
        /// Decides how the period dictionary's integer term ids relate to the numbers 1 to
        /// (int)PeriodType. The strategies are tried in order: ids already in range, then division
        /// by their common divisor, then fixed orderings for exactly two half-years or four
        /// quarters. If none fits, recoding is impossible.
        /// </summary>
        private PeriodsRecodingMap GetRecoderMap(TemplateDictionary periods)
        {
            if (periods == null)
                return new PeriodsRecodingMap { CanRecode = false };

            // анализ
            int largestPeriodNumber = 0;
            // Every id must parse as an integer; a single non-numeric id makes the dictionary
            // unusable for recoding.
            foreach (TemplateDictionaryTerm term in periods.Terms)
            {
                int value;
                if (int.TryParse(term.Id.ToString(), out value))
                {
                    if (value > largestPeriodNumber)
                        largestPeriodNumber = value;
                }
                else
                    return new PeriodsRecodingMap { CanRecode = false };
            }

            // Ids that do not exceed the period count are used unchanged. An empty dictionary also
            // ends here, because the largest value stays 0.
            if (largestPeriodNumber <= (int)PeriodType)
                return new PeriodsRecodingMap { CanRecode = true, NeedRecode = false };

            // поищем наибольший общий делитель:
            int largestOfAllDivider = largestPeriodNumber;
            // Starts from the largest id and folds every id through MaxDivider, which yields the
            // greatest common divisor of all ids. Example: ids 3, 6, 9 and 12 give 3.
            foreach (TemplateDictionaryTerm term in periods.Terms)
            {
                int value = int.Parse(term.Id.ToString());
                largestOfAllDivider = MaxDivider(largestOfAllDivider, value);
            }

            // If dividing by the common divisor brings the ids into range, each id maps to id
            // divided by the divisor. Example, assuming (int)PeriodType were 4: ids 3, 6, 9 and 12
            // with divisor 3 give 12 <= 4 * 3, so the map is 1 to "3", 2 to "6", 3 to "9" and 4 to
            // "12".
            if (largestPeriodNumber <= (int)PeriodType * largestOfAllDivider)
            {
                // выполняем рекодинг чисел
                PeriodsRecodingMap result = new PeriodsRecodingMap { CanRecode = true, NeedRecode = true };
                foreach (TemplateDictionaryTerm term in periods.Terms)
                {
                    int value = int.Parse(term.Id.ToString());
                    // Dictionary.Add throws ArgumentException if two terms share an id, because
                    // they would produce the same key.
                    result.Map.Add(value / largestOfAllDivider, term.Id.ToString());
                }
                return result;
            }

            // With exactly two half-year terms that fit none of the rules above, the smaller id by
            // TermId comparison becomes 1 and the other becomes 2.
            if (PeriodType == TemplatePeriodType.Biannual && periods.Terms.Count == 2)
            {
                // выполняем рекодинг для полугодий
                PeriodsRecodingMap result = new PeriodsRecodingMap { CanRecode = true, NeedRecode = true };
                if (periods.Terms[1].Id.CompareTo(periods.Terms[0].Id) > 0)
                {
                    result.Map.Add(1, periods.Terms[0].Id.ToString());
                    result.Map.Add(2, periods.Terms[1].Id.ToString());
                }
                else
                {
                    result.Map.Add(1, periods.Terms[1].Id.ToString());
                    result.Map.Add(2, periods.Terms[0].Id.ToString());
                }
                return result;
            }

            // With exactly four quarter terms, SortedList orders the ids as strings, not numbers
            // (for example, "10" sorts before "7"), and they are numbered 1 to 4 in that order.
            // Duplicate ids make SortedList.Add throw.
            if (PeriodType == TemplatePeriodType.Quarterly && periods.Terms.Count == 4)
            {
                // выполняем рекодинг для кварталов
                PeriodsRecodingMap result = new PeriodsRecodingMap { CanRecode = true, NeedRecode = true };

                SortedList<string, TemplateDictionaryTerm> tmpSort = new SortedList<string, TemplateDictionaryTerm>();
                foreach (TemplateDictionaryTerm item in periods.Terms)
                    tmpSort.Add(item.Id.ToString(), item);

                int quarterNumber = 1;
                foreach (KeyValuePair<string, TemplateDictionaryTerm> pair in tmpSort)
                    result.Map.Add(quarterNumber++, pair.Key);
                
                return result;
            }

            // Any other shape, such as three terms for quarters, makes GetPeriodDictionary fall
            // back to the default dictionary.
            return new PeriodsRecodingMap { CanRecode = false };
        }

        /// <summary>
        /// Возвращает словарь модифицированных ключей периодичности
        /// </summary>
        /// <returns></returns>
        public TemplateDictionary GetPeriodDictionary()
        {
            // The cached result is returned without re-reading the template, so later changes to
            // the period dictionary are not reflected.
            if (_recodedPeriodDictionary != null) return _recodedPeriodDictionary;// кеширование
            TemplateDictionary tempateDictionary = Dictionaries.GetPeriodDictionary();
            PeriodsRecodingMap recodingMap = GetRecoderMap(tempateDictionary);

            // When recoding is impossible, the generated default for PeriodType is used; that
            // instance is shared through TemplateDictionary's static cache.
            if (!recodingMap.CanRecode) return _recodedPeriodDictionary = TemplateDictionary.GetDefaultDictionary(PeriodType);
            // Ids are already in range, so the template's own dictionary instance is returned and
            // cached.
            if (!recodingMap.NeedRecode) return _recodedPeriodDictionary = tempateDictionary;
            // The new dictionary keeps the original id and name, but its terms get the consecutive
            // keys. Each new term carries the caption of the original term, looked up by its
            // original id.
            TemplateDictionary result = new TemplateDictionary(tempateDictionary.Id, tempateDictionary.Name);
            foreach (KeyValuePair<int, string> pair in recodingMap.Map)
            {
                TemplateDictionaryTerm term = new TemplateDictionaryTerm(result,new TermId( pair.Key.ToString()), tempateDictionary.Terms[pair.Value].Value);
                result.Terms.Add(term);
            }
            return _recodedPeriodDictionary = result;
        }

        /// <summary>
        /// Maps a raw period number onto its recoded key by comparing its invariant-culture text
        /// with the original ids. The map is rebuilt on every call. Example, with the map above:
        /// input 9 returns 3. An input with no match, or any input when no recoding is needed, is
        /// returned unchanged.
        /// </summary>
        public int RecodePeriod(int statekPeriod)
        {
            PeriodsRecodingMap recodingMap = GetRecoderMap(Dictionaries.GetPeriodDictionary());

            if (!recodingMap.CanRecode || !recodingMap.NeedRecode) return statekPeriod;

            foreach (KeyValuePair<int, string> pair in recodingMap.Map)
            {
                if (pair.Value == statekPeriod.ToString(CultureInfo.InvariantCulture))
                    return pair.Key;
            }
            return statekPeriod;
        }

        /// <summary>
        /// Inverse of RecodePeriod: returns the original id string for a recoded number. When no
        /// recoding applies or the key is absent, it returns the number itself as text. Example,
        /// with the map above: 2 returns "6".
        /// </summary>
        public string DeRecodePeriod(int period)
        {
            PeriodsRecodingMap recodingMap = GetRecoderMap(Dictionaries.GetPeriodDictionary());

            if (!recodingMap.CanRecode || !recodingMap.NeedRecode || !recodingMap.Map.ContainsKey(period))
                return period.ToString();

            return recodingMap.Map[period];
        }

        /// <summary>
        /// Finds the greatest common divisor by trial, counting down from the smaller argument to 2
        /// and returning the first value that divides both, or 1 if none does. Example:
        /// MaxDivider(12, 9) tries 9 down to 4 without success and returns 3. A zero or negative
        /// argument stops the loop before it starts, so 1 is returned.
        /// </summary>
        private int MaxDivider(int a, int b)
        {
            // Вычисляет наибольший общий делитель
            int minDivider = Math.Min(a, b), maxDivider = Math.Max(a, b);
            for (int i = minDivider; i > 1; i--)
            {
                if (minDivider % i == 0 && maxDivider % i == 0)
                    return i;
            }
            return 1;
        }
        #endregion

        #region InitCotrols

        /// <summary>
        /// Обеспечить выполнение инициализации контрольных соотношений между ячейками.
        /// </summary>
        public void EnsureControlsInited()
        {
            // Double-checked locking: the unlocked test skips the lock after the first success,
            // and the second test inside the lock stops a thread that waited on it from
            // initialising again.
            if (_controlsInited) return;

            lock (_initControlsSyncObj)
            {
                if (_controlsInited)
                    return;

                foreach (TemplateControl control in Controls)
                    control.EnsureControlExpressionIsInited();

                // Set only after every control has succeeded. If one throws, the flag stays false
                // and the next call retries, while controls already built are skipped by their own
                // check.
                _controlsInited = true;
            }
        }

        /// <summary>
        /// Reads cyrovel.xml from the startup folder and lets each control take its message from
        /// it. Controls look up the form code through their owner, so UpdateInternalLinks must have
        /// run first.
        /// </summary>
        public void LoadCustomErrors()
        {
            var doc = new XmlDocument();
            // A null XmlResolver keeps the document from resolving external resources such as DTDs
            // or external entities.
            doc.XmlResolver = null;
            doc.Load(RenbeTor.StartupPath + "/cyrovel.xml");

            foreach (TemplateControl control in Controls)
                control.LoadCustomErrors(doc);
        }

        #endregion 

        #region UpdateInternalLinks

        /// <summary>
        /// Обновить ссылки на элементы, цепочку не обновили при десериализации.
        /// </summary>
        public void UpdateInternalLinks()
        {
            // Restores owner references that the XML does not carry. This must run after loading
            // and before ParentDictionary, Split, LoadCustomErrors or other owner-based lookups
            // are used.
            Dictionaries.UpdateInternalLinks(this);
            Dictionaries.UpdateInternalLinks(this);
            Controls.UpdateInternalLinks(this);
            Sections.UpdateInternalLinks(this);
            TitleItems.UpdateInternalLinks(this);
        }


        #endregion
    }
}
