/*
 * Represents a named list of terms that can depend on a parent dictionary and can be filtered or
 * grouped by master dictionaries whose ids carry the s_ prefix. The custom ReadXml parses small
 * bodies at once. TemplateConfiguration.DictionaryLoader packs large bodies, which are unpacked on
 * first access to Terms, or skipped when the loader says they need not be loaded. WriteXml copies
 * packed bodies back without parsing them and refuses dictionaries that were skipped. Parent and
 * master lookups go through OwnerTemplate, so UpdateInternalLinks must have run first. Default
 * period dictionaries are built once per period type and kept in a static cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RenbeTor
{
    /// <summary>
    /// Подбираемый словарь.
    /// </summary>
    
    public class TemplateDictionary : IXmlSerializable
    {
        private const string IdPrefix = "s_";

        public const string PeriodDictionaryId = "s_time";
        public const string OldPeriodDictionaryId = "s_mes";
        public const string YearDictionaryId = "s_year";
        public const string OldYearDictionaryId = "s_god";

        [XmlIgnore]
        public Template OwnerTemplate { get; set; }

        [XmlIgnore]
        public TemplateDictionary ParentDictionary
        {
            // Resolved lazily through the owner's dictionary list and resolved again when
            // ParentDictionaryId changes. On each successful resolution, this dictionary adds
            // itself to the parent's ChildDictionaries. An unresolved id leaves the cache null, so
            // the lookup repeats on the next access.
            get
            {
                if (string.IsNullOrEmpty(ParentDictionaryId))
                    _parentDictionary = null;
                else if (_parentDictionary == null || (_parentDictionary.Id != ParentDictionaryId))
                {
                    _parentDictionary = OwnerTemplate.Dictionaries.GetById(ParentDictionaryId, true);
                    if (_parentDictionary != null)
                        _parentDictionary.ChildDictionaries.Add(this);
                }
                return _parentDictionary;
            }
        }

        [XmlIgnore]
        public TemplateDictionaryList ChildDictionaries { get; set; }

        #region Загружаемые атрибуты

        /// <summary>
        /// Наименование словаря.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Идентификатор словаря (динамический).
        /// </summary>
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("parent")]
        public string ParentDictionaryId { get; set; }

        [XmlElement("term")]
        public TemplateDictionaryTermList Terms
        {
            // A packed body is unpacked and parsed on first access and then dropped. With neither
            // a term list nor a body, or with no loader configured, access throws
            // InvalidOperationException.
            get
            {
                if (_termList == null)
                {
                    if (_lazyBody == null || TemplateConfiguration.DictionaryLoader == null)
                        throw new InvalidOperationException("пустое тело (_lazyBody) или не установлен распаковщик");

                    Deserialize(XmlReader.Create(new MemoryStream(TemplateConfiguration.DictionaryLoader.Unpack(_lazyBody))));
                    _lazyBody = null;
                }
                return _termList;
            }
        }

        #endregion

        private TemplateDictionary _parentDictionary;

        private TemplateDictionaryTermList _termList;
        /// <summary>
        /// Holds the packed outer XML of the dic element until Terms unpacks it.
        /// </summary>
        private byte[] _lazyBody;
        /// <summary>
        /// False for large dictionaries skipped in ReadXml; WriteXml refuses to write those.
        /// </summary>
        private bool _wasLoaded;

        /// <summary>
        /// Every constructor path starts with an empty ChildDictionaries list.
        /// </summary>
        private TemplateDictionary()
        {
            ChildDictionaries = new TemplateDictionaryList();
        }

        /// <summary>
        /// Starts with an empty term list, so Terms never needs to unpack anything.
        /// </summary>
        public TemplateDictionary(string id, string name)
            : this()
        {
            Name = name;
            Id = id;
            _termList = new TemplateDictionaryTermList();
        }

        /// <summary>
        /// Словарь из термов с кодами "1".."53"
        /// </summary>
        /// <param name="periodType">Тип периода</param>
        /// <returns></returns>
        public static TemplateDictionary GetDefaultDictionary(TemplatePeriodType periodType)
        {
            // All default dictionaries are built and read under one static lock, so concurrent
            // callers share a single instance per period type.
            lock (Sync)
            {
                if (!DefaultDictionaries.ContainsKey(periodType))
                {
                    // Only Name is set, to the period dictionary id, and Id stays null. _wasLoaded
                    // is true, so WriteXml accepts this dictionary.
                    TemplateDictionary result =
                        new TemplateDictionary
                            {
                                Name = PeriodDictionaryId,
                                _wasLoaded = true,
                                _termList = new TemplateDictionaryTermList()
                            };

                    // Monthly terms use the current culture's month names for the numbers 1 to
                    // (int)periodType. The culture in effect when the dictionary is first created
                    // stays in the cache.
                    if (periodType == TemplatePeriodType.Monthly)
                    {
                        DateTimeFormatInfo info = CultureInfo.CurrentCulture.DateTimeFormat;
                        for (int i = 1; i <= (int)periodType; i++)
                            result._termList.Add(new TemplateDictionaryTerm(result, i.ToString(), info.GetMonthName(i)));
                    }
                    else
                    {
                        // Weekly always gets 53 terms; other types get (int)periodType terms with
                        // captions from PeriodCaptionFormat. The Annual entry has no placeholder,
                        // so every annual term gets the same caption. A type missing from that
                        // table throws KeyNotFoundException.
                        int termCount = periodType == TemplatePeriodType.Weekly ? 53 : (int) periodType;
                        for (int i = 1; i <= termCount; i++)
                            result._termList.Add(new TemplateDictionaryTerm(result, i.ToString(), string.Format(PeriodCaptionFormat[periodType], i)));
                    }

                    DefaultDictionaries.Add(periodType, result);
                }
                return DefaultDictionaries[periodType];
            }
        }

        private static readonly Dictionary<TemplatePeriodType, TemplateDictionary> DefaultDictionaries =
            new Dictionary<TemplatePeriodType, TemplateDictionary>();

        private static readonly object Sync = new object();

        private static readonly Dictionary<TemplatePeriodType, string> PeriodCaptionFormat = new Dictionary<TemplatePeriodType, string>
                                                                                                 {
                                                                                                     { TemplatePeriodType.Annual, "за год" },
                                                                                                     { TemplatePeriodType.Biannual, "{0} полугодие" },
                                                                                                     { TemplatePeriodType.Quarterly, "{0} квартал" },
                                                                                                     { TemplatePeriodType.Decadely, "{0} декада" },
                                                                                                     { TemplatePeriodType.Weekly, "{0} неделя" },
                                                                                                 };

        /// <summary>
        /// Возвращает Id словаря-мастера для извлечения фильтрующего атрибута
        /// </summary>
        /// <param name="key">Ключ фильтрующего атрибута</param>
        /// <returns></returns>
        internal static string GetMasterDictionaryId(string key)
        {
            // Example: key "region" gives "s_region".
            return IdPrefix + key;
        }

        /// <summary>
        /// Возвращает ключ фильтрующего атрибута
        /// </summary>
        /// <param name="dicId"></param>
        /// <returns></returns>
        internal static string GetMasterDictionaryAttrib(string dicId)
        {
            // Strips the prefix when present and returns other ids unchanged, so "s_region" gives
            // "region" and "region" also gives "region".
            return dicId.StartsWith(IdPrefix) ? dicId.Substring(IdPrefix.Length) : dicId;
        }

        /// <summary>
        /// Wrapper matching the dic element so that XmlSerializer can read its term children for
        /// Deserialize.
        /// </summary>
        [XmlRoot("dic")]
        public struct SerializationHelper
        {
            [XmlElement("term")]
            public TemplateDictionaryTermList Terms { get; set; }
        }

        /// <summary>
        /// Replaces the term list with the parsed one and links each term back to this dictionary.
        /// </summary>
        private void Deserialize(XmlReader reader)
        {
            SerializationHelper helper = (SerializationHelper)new XmlSerializer(typeof(SerializationHelper)).Deserialize(reader);

           _termList = helper.Terms;
           _termList.UpdateInternalLinks(this);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            #region Загрузка атрибутов

            // Interning shares one string instance for each repeated name or id. Missing
            // attributes become empty strings, so ParentDictionaryId is never null after reading.
            Name = string.Intern(reader.GetAttribute("name") ?? string.Empty);
            Id = string.Intern(reader.GetAttribute("id") ?? string.Empty);
            ParentDictionaryId = string.Intern(reader.GetAttribute("parent") ?? string.Empty);

            _wasLoaded = true;
            // ReadOuterXml consumes the whole dic element and leaves the reader after it, which
            // IXmlSerializable requires. The length of this text, in characters, is then compared
            // with SmallDictionarySize.
            string body = reader.ReadOuterXml();

            // Without a loader, or for small bodies, the terms are parsed at once. Large bodies
            // are packed when MustBeLoaded says so; otherwise they are left as an empty list
            // marked as not loaded.
            if (TemplateConfiguration.DictionaryLoader != null && body.Length > Template.SmallDictionarySize)
            {
                if (TemplateConfiguration.DictionaryLoader.MustBeLoaded(Id))
                {
                    _lazyBody = TemplateConfiguration.DictionaryLoader.Pack(Template.DefaultEncoding.GetBytes(body));
                }
                else
                {
                    _termList = new TemplateDictionaryTermList();
                    _wasLoaded = false;
                }
            }
            else
                Deserialize(XmlReader.Create(new StringReader(body)));

            #endregion
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("id", Id);
            // The parent attribute is written only when it is set, matching the empty string
            // ReadXml stores for a missing attribute.
            if (!string.IsNullOrEmpty(ParentDictionaryId))
                writer.WriteAttributeString("parent", ParentDictionaryId);

            if (!_wasLoaded)
                throw new InvalidOperationException("словарь "+Id+" не был загружен");

            // A packed body is unpacked only to copy the inner XML of its dic element verbatim, so
            // no term objects are built.
            if (_lazyBody != null)
            {
                if (TemplateConfiguration.DictionaryLoader == null) 
                    throw new InvalidOperationException("не установлен распаковщик");

                using (XmlReader reader = XmlReader.Create(new MemoryStream(TemplateConfiguration.DictionaryLoader.Unpack(_lazyBody))))
                {
                    reader.ReadToFollowing("dic");
                    writer.WriteRaw(reader.ReadInnerXml());
                }
            }
            else
            {
                // Each term is serialized with an empty namespace mapping, so no xsi or xsd
                // declarations appear on the term elements.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);

                XmlSerializer serializer = new XmlSerializer(typeof(TemplateDictionaryTerm));
                foreach (TemplateDictionaryTerm term in Terms)
                    serializer.Serialize(writer, term, ns);
            }
        }

        /// <summary>
        /// Проверка порядка словарей.
        /// </summary>
        /// <returns>true, если словарь верен (нет замкнутого цикла)</returns>
        internal bool Check()
        {
            // Walks the parent chain, collecting visited dictionaries. Returns false when one
            // repeats, such as A with parent B whose parent is A.
            return Check(new List<TemplateDictionary>());
        }

        private bool Check(List<TemplateDictionary> parents)
        {
            if (parents.Contains(this))
                return false;
            if (string.IsNullOrEmpty(ParentDictionaryId))
                return true;

            parents.Add(this);
            // A parent id that does not resolve counts as invalid, not as the end of the chain.
            return ParentDictionary != null && ParentDictionary.Check(parents);
        }

        /// <summary>
        /// True as soon as some term has an extra attribute whose value is a term id in the
        /// matching s_ master dictionary.
        /// </summary>
        private bool IsSplittable()
        {
            bool isSplittable = false;

            foreach (TemplateDictionaryTerm term in Terms)
            {
                if (term.ExtraAttributes.Count > 0)
                {
                    foreach (string key in term.ExtraAttributes.Keys)
                    {
                        TemplateDictionary masterDictionary = OwnerTemplate.Dictionaries.GetById(GetMasterDictionaryId(key), true);
                        if (masterDictionary != null && masterDictionary.Terms.ContainsId(term.ExtraAttributes[key]))
                        {
                            isSplittable = true;
                            break;
                        }
                    }
                    if (isSplittable) break;
                }
            }

            return isSplittable;
        }

        /// <summary>
        /// Получить сгруппированные термы.
        /// </summary>
        /// <returns></returns>
        public IDictionary<TemplateDictionaryTerm, TemplateDictionaryTermList> Split()
        {
            // Each term goes into the group of every master term its extra attributes point to, so
            // a term with two such attributes lands in two groups. Terms with no resolvable master
            // are left out. Groups are ordered by the default comparer of TemplateDictionaryTerm.
            SortedList<TemplateDictionaryTerm, TemplateDictionaryTermList> splittedDictionaries = new SortedList<TemplateDictionaryTerm, TemplateDictionaryTermList>();

            foreach (TemplateDictionaryTerm term in Terms)
            {
                if (term.ExtraAttributes!=null && term.ExtraAttributes.Count > 0)
                    foreach (string key in term.ExtraAttributes.Keys)
                    {
                        TemplateDictionary masterDictionary = OwnerTemplate.Dictionaries.GetById(GetMasterDictionaryId(key), true);
                        if (masterDictionary != null)
                        {
                            TemplateDictionaryTerm masterTerm = masterDictionary.Terms[term.ExtraAttributes[key]];
                            if (masterTerm != null)
                            {
                                if (!splittedDictionaries.ContainsKey(masterTerm) || splittedDictionaries[masterTerm] == null)
                                    splittedDictionaries[masterTerm] = new TemplateDictionaryTermList();
                                splittedDictionaries[masterTerm].Add(term);
                            }
                        }
                    }
            }
            return splittedDictionaries;
        }

        /// <summary>
        /// Получить словари-мастеров из фильтрующих атрибутов
        /// </summary>
        /// <returns></returns>
        public List<TemplateDictionary> GetMasters()
        {
            List<TemplateDictionary> dictionaries = new List<TemplateDictionary>();
            // The parsed list stops repeated ids from being looked up again, and ids that do not
            // resolve are skipped.
            List<string> parsed = new List<string>();

            foreach (TemplateDictionaryTerm term in Terms)
                foreach (string dictionaryId in term.GetMasters())
                {
                    if (parsed.Contains(dictionaryId))
                        continue;
                    parsed.Add(dictionaryId);

                    TemplateDictionary masterDictionary = OwnerTemplate.Dictionaries.GetById(dictionaryId, true);
                    if (masterDictionary != null && !dictionaries.Contains(masterDictionary))
                        dictionaries.Add(masterDictionary);
                }
            return dictionaries;
        }

        /// <summary>
        /// Фильтрация термов
        /// </summary>
        /// <param name="masterTerms">Термы мастер-словарей</param>
        /// <returns>термы соответствующие фильтрам</returns>
        public TemplateDictionaryTermList Filter(IEnumerable<TemplateDictionaryTerm> masterTerms)
        {
            TemplateDictionaryTermList filteredList = new TemplateDictionaryTermList {OwnerDictionary = this};
            // The master terms are materialised once so that every term's Pass sees the same list
            // without enumerating the source again.
            List<TemplateDictionaryTerm> masterList = masterTerms.ToList();

            foreach (TemplateDictionaryTerm term in Terms)
                if (term.Pass(masterList)) filteredList.Add(term);

            return filteredList;
        }

        #region UpdateInternalLinks

        internal void UpdateInternalLinks(Template owner)
        {
            // Only sets the owner; ParentDictionary resolves the parent and child links later.
            OwnerTemplate = owner;
        }

        

        #endregion
    }
}
