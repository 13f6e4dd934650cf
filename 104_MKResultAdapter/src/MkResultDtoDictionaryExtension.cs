/*
 * Finds dictionaries in an OnlineMkResultDto and reads string values from them by key. The three
 * dictionary getters first run CheckThatNormal, which throws ArgumentException when the DTO is
 * null or its Dictionaries collection is null or empty. The value readers then work on the
 * returned Dictionary and differ only in how a missing key is handled: an empty string, null, a
 * list of all matches, or an exception. Names and keys are compared with ordinal equality, except
 * for one case-insensitive name check in GetMainDocumentDictionary.
 */
using System;
using System.Linq;
using OnlineMK.Models.Out;
using OnlineMK.Models.Out.Dict;
using MK.ResultAdapter.Const;

namespace MK.ResultAdapter
{
    public static class MkResultDtoDictionaryExtension
    {
        /// <summary>
        /// Получения словаря главного документа
        /// </summary>
        /// <param name="resultDto"></param>
        /// <returns></returns>
        public static Dictionary GetMainDocumentDictionary(this OnlineMkResultDto resultDto)
        {
            CheckThatNormal(resultDto);

            // Only the exact name mainDictionary is dropped here, so a dictionary named
            // MainDictionary stays a candidate for the flag search.
            var preFilterDictionary = resultDto.Dictionaries
                                               .Where(q => q.Name != MkFlagsConst.MainDictionaryName);
            // Picks the first remaining dictionary that contains any fc_is_main_doc entry valued 1
            // or true. If a dictionary holds the key twice, one matching value is enough.
            var existDictionary = preFilterDictionary.FirstOrDefault(q => q.Dictionaries.Any(w => w.Key == MkFlagsConst.IsMainDoc &&
                                                                                                  (w.Value == "1" ||
                                                                                                   w.Value == "true")));


            // With no flagged dictionary, falls back to the first dictionary whose name differs
            // from maindictionary ignoring case. When no dictionary qualifies, it returns a new
            // empty Dictionary, so this method does not return null.
            if (existDictionary == null)
                return resultDto.Dictionaries.FirstOrDefault(q => !q.Name.Equals("maindictionary", StringComparison.InvariantCultureIgnoreCase)) ??
                       new Dictionary();

            return existDictionary;
        }

        public static Dictionary GetDictionary(this OnlineMkResultDto resultDto, string nameOf)
        {
            CheckThatNormal(resultDto);

            // Takes the first exact, case-sensitive name match; later dictionaries with the same
            // name are never reached.
            var existDictionary = resultDto.Dictionaries.FirstOrDefault(q => q.Name == nameOf);


            if (existDictionary == null)
                throw new ArgumentException($"По переданному имени не найден словарь [{nameOf}]");

            return existDictionary;
        }

        /// <summary>
        /// Получить главный словарь, чекер имтаблиц не учитывается 
        /// </summary>
        /// <param name="resultDto"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static Dictionary GetMainDictionary(this OnlineMkResultDto resultDto)
        {
            // Throws ArgumentException both when the DTO fails CheckThatNormal and when no
            // dictionary is named exactly mainDictionary.
            return GetDictionary(resultDto, MkFlagsConst.MainDictionaryName);
        }

        /// <summary>
        /// Получения первоого значения словаря, или пустую строку в случае его отсутствия
        /// </summary>
        /// <param name="existDictionary"></param>
        /// <param name="flagName"></param>
        /// <returns></returns>
        public static string FirstOrDefaultTx(this Dictionary existDictionary, string flagName)
        {
            // A null dictionary, a null entry list, a missing key or an entry with a null value
            // all yield an empty string, so callers cannot tell an absent value from a blank one.
            return existDictionary?.Dictionaries?.FirstOrDefault(q => q.Key == flagName)?.Value ?? string.Empty;
        }


        /// <summary>
        /// Получения первоого значения словаря, или nullable в случае его отсутствия
        /// </summary>
        /// <param name="existDictionary"></param>
        /// <param name="flagName"></param>
        /// <returns></returns>
        public static string FirstOrDefaultTxNullable(this Dictionary existDictionary, string flagName)
        {
            // Returns null both for a missing key and for a present key whose value is null.
            return existDictionary?.Dictionaries?.FirstOrDefault(q => q.Key == flagName)?.Value;
        }

        /// <summary>
        /// Получения всех значений словаря, или null в случае его отсутствия
        /// </summary>
        /// <param name="existDictionary"></param>
        /// <param name="flagName"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IList<string> GetAllValuesOrEmpty(this Dictionary existDictionary,
                                                                                   string           flagName)
        {
            // Yields null only when the dictionary or its entry list is null. A key with no
            // matches gives an empty list, and the values keep their stored order.
            return existDictionary?.Dictionaries?
                                 .Where(q => q.Key == flagName)
                                 .Select(q => q.Value)
                                 .ToList();
        }

        /// <summary>
        /// Получения первого значения словаря, или исключение в случае его отсутствия
        /// </summary>
        /// <param name="existDictionary"></param>
        /// <param name="flagName"></param>
        /// <returns></returns>
        public static string FirstOrThrow(this Dictionary existDictionary, string flagName)
        {
            if (existDictionary == null)
                throw new ArgumentException($"Передан пустой словарь при попытке получить значение по  ключу [{flagName}]!");

            var existFirstValue = existDictionary?.Dictionaries?.FirstOrDefault(q => q.Key == flagName);

            // A missing key, or a null entry list, throws a plain Exception rather than
            // ArgumentException. A catch for ArgumentException therefore covers only the
            // null-dictionary case above.
            if (existFirstValue == null)
                throw new Exception($"В переданном словаре не найден значения по ключу [{flagName}]!");

            return existFirstValue.Value;
        }

        private static void CheckThatNormal(this OnlineMkResultDto resultDto)
        {
            if (resultDto == null) throw new ArgumentException("Передано пустое описание результат работы МК ");

            if (resultDto.Dictionaries == null)
                throw new ArgumentException("В переданном результате обработки не найдено словарей");

            if (!resultDto.Dictionaries.Any())
                throw new ArgumentException("В переданном результате обработки не найдено словарей");
        }
    }
}
