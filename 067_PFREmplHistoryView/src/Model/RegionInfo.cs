/*
 * Maps two-character region codes to a pair whose Key is the region name and whose Value is an
 * abbreviated region type such as "респ", "обл" or "г". Codes run from 01 to 79 without gaps;
 * after that only 83, 86, 87, 89, 91, 92 and 99 appear. Any other code is absent, and lookups with
 * the indexer throw KeyNotFoundException for it, so TryGetValue or ContainsKey is needed for codes
 * that may be missing.
 */
using System.Collections.Generic;

namespace PFR_EmplHistoryView.Model
{
    /// <summary>
    /// The class declares no instance members, so all use goes through the static dictionary.
    /// </summary>
    public class RegionInfo
    {
        /// <summary>
        /// The field is public and not readonly, so any code can replace the dictionary or add and
        /// remove entries, and every reader sees the change. Keys use the default string comparer,
        /// so "1" does not find "01" and callers must pass the zero-padded form. The type strings
        /// are not uniform in capitalisation, for example "Край" for code 25 and "край" for 59, so
        /// an exact comparison of Value against one fixed string will not match every region of
        /// that type.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, string>> RegionsDictionary =
            new Dictionary<string, KeyValuePair<string, string>>()
            {
                {"01", new KeyValuePair<string, string>("Адыгея", "респ")},
                {"02", new KeyValuePair<string, string>("Башкортостан", "респ")},
                {"03", new KeyValuePair<string, string>("Бурятия", "респ")},
                {"04", new KeyValuePair<string, string>("Алтай", "респ")},
                {"05", new KeyValuePair<string, string>("Дагестан", "респ")},
                {"06", new KeyValuePair<string, string>("Ингушетия", "респ")},
                {"07", new KeyValuePair<string, string>("Кабардино-Балкарская", "респ")},
                {"08", new KeyValuePair<string, string>("Калмыкия", "респ")},
                {"09", new KeyValuePair<string, string>("Карачаево-Черкесская", "респ")},
                {"10", new KeyValuePair<string, string>("Карелия", "респ")},
                {"11", new KeyValuePair<string, string>("Коми", "респ")},
                {"12", new KeyValuePair<string, string>("Марий Эл", "респ")},
                {"13", new KeyValuePair<string, string>("Мордовия", "респ")},
                {"14", new KeyValuePair<string, string>("Саха (Якутия)", "респ")},
                {"15", new KeyValuePair<string, string>("Северная Осетия - Алания", "респ")},
                {"16", new KeyValuePair<string, string>("Татарстан", "респ")},
                {"17", new KeyValuePair<string, string>("Тыва", "респ")},
                {"18", new KeyValuePair<string, string>("Удмуртская", "респ")},
                {"19", new KeyValuePair<string, string>("Хакасия", "респ")},
                {"20", new KeyValuePair<string, string>("Чеченская", "респ")},
                {"21", new KeyValuePair<string, string>("Чувашская", "респ")},

                {"22", new KeyValuePair<string, string>("Алтайский", "Kрай")},
                {"23", new KeyValuePair<string, string>("Краснодарский", "Kрай")},
                {"24", new KeyValuePair<string, string>("Красноярский", "Kрай")},
                {"25", new KeyValuePair<string, string>("Приморский", "Край")},
                {"26", new KeyValuePair<string, string>("Ставропольский", "Край")},
                {"27", new KeyValuePair<string, string>("Хабаровский", "Край")},

                {"28", new KeyValuePair<string, string>("Амурская", "обл")},
                {"29", new KeyValuePair<string, string>("Архангельская", "обл")},
                {"30", new KeyValuePair<string, string>("Астраханская", "обл")},
                {"31", new KeyValuePair<string, string>("Белгская", "обл")},
                {"32", new KeyValuePair<string, string>("Брянская", "обл")},
                {"33", new KeyValuePair<string, string>("Владимирская", "обл")},
                {"34", new KeyValuePair<string, string>("Волгоградская", "обл")},
                {"35", new KeyValuePair<string, string>("Вологодская", "обл")},
                {"36", new KeyValuePair<string, string>("Воронежская", "обл")},
                {"37", new KeyValuePair<string, string>("Ивановская", "обл")},
                {"38", new KeyValuePair<string, string>("Иркутская", "обл")},
                {"39", new KeyValuePair<string, string>("Калининградская", "обл")},
                {"40", new KeyValuePair<string, string>("Калужская", "обл")},
                {"41", new KeyValuePair<string, string>("Камчатский", "обл")},
                {"42", new KeyValuePair<string, string>("Кемеровская", "обл")},
                {"43", new KeyValuePair<string, string>("Кировская", "обл")},
                {"44", new KeyValuePair<string, string>("Костромская", "обл")},
                {"45", new KeyValuePair<string, string>("Курганская", "обл")},
                {"46", new KeyValuePair<string, string>("Курская", "обл")},
                {"47", new KeyValuePair<string, string>("Ленинградская", "обл")},
                {"48", new KeyValuePair<string, string>("Липецкая", "обл")},
                {"49", new KeyValuePair<string, string>("Магаданская", "обл")},
                {"50", new KeyValuePair<string, string>("Московская", "обл")},
                {"51", new KeyValuePair<string, string>("Мурманская", "обл")},
                {"52", new KeyValuePair<string, string>("Нижегская", "обл")},
                {"53", new KeyValuePair<string, string>("Новгская", "обл")},
                {"54", new KeyValuePair<string, string>("Новосибирская", "обл")},
                {"55", new KeyValuePair<string, string>("Омская", "обл")},
                {"56", new KeyValuePair<string, string>("Оренбургская", "обл")},
                {"57", new KeyValuePair<string, string>("Орловская", "обл")},
                {"58", new KeyValuePair<string, string>("Пензенская", "обл")},
                {"59", new KeyValuePair<string, string>("Пермский", "край")},
                {"60", new KeyValuePair<string, string>("Псковская", "обл")},
                {"61", new KeyValuePair<string, string>("Ростовская", "обл")},
                {"62", new KeyValuePair<string, string>("Рязанская", "обл")},
                {"63", new KeyValuePair<string, string>("Самарская", "обл")},
                {"64", new KeyValuePair<string, string>("Саратовская", "обл")},
                {"65", new KeyValuePair<string, string>("Сахалинская", "обл")},
                {"66", new KeyValuePair<string, string>("Свердловская", "обл")},
                {"67", new KeyValuePair<string, string>("Смоленская", "обл")},
                {"68", new KeyValuePair<string, string>("Тамбовская", "обл")},
                {"69", new KeyValuePair<string, string>("Тверская", "обл")},
                {"70", new KeyValuePair<string, string>("Томская", "обл")},
                {"71", new KeyValuePair<string, string>("Тульская", "обл")},
                {"72", new KeyValuePair<string, string>("Тюменская", "обл")},
                {"73", new KeyValuePair<string, string>("Ульяновская", "обл")},
                {"74", new KeyValuePair<string, string>("Челябинская", "обл")},
                {"75", new KeyValuePair<string, string>("Забайкальский", "обл")},
                {"76", new KeyValuePair<string, string>("Ярославская", "обл")},

                {"77", new KeyValuePair<string, string>("Москва", "г")},
                {"78", new KeyValuePair<string, string>("Санкт-Петербург", "г")},

                {"79", new KeyValuePair<string, string>("Еврейская", "аобл")},


                {"83", new KeyValuePair<string, string>("Ненецкий", "ао")},
                {"86", new KeyValuePair<string, string>("Ханты-Мансийский", "ао")},
                {"87", new KeyValuePair<string, string>("Чукотский", "ао")},
                {"89", new KeyValuePair<string, string>("Ямало-Ненецкий", "ао")},

                {"91", new KeyValuePair<string, string>("Крым", "респ")},
                {"92", new KeyValuePair<string, string>("Севастополь", "г")},
                {"99", new KeyValuePair<string, string>("Байконур", "г")},


            };


    }
}
