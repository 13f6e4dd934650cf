using System;
using System.Collections.Generic;

namespace RenbeTor
{
    /// <summary>
    /// Компаратор, используемый для сортировки строк отчёта-ЭВФ
    /// </summary>
    public class SpecificComparer : IComparer<string[]>
    {
        // ---------------------------------- Поля ------------------------------------------
        /// <summary>
        /// Определяет, какие спецификации строки будут добавлены в ключ
        /// </summary>
        public bool[] SpecificFilter;

        /// <summary>
        /// Длина ключа
        /// </summary>
        public int Length;


        /// <summary>
        /// Вспомогательный метод для сравнения строк отчёта-ЭВФ
        /// </summary>
        /// <param name="x">Строка отчёта-ЭВФ для сортировки</param>
        /// <param name="y">Строка отчёта-ЭВФ для сортировки</param>
        /// <returns>Результат сравнения строк отчёта</returns>
        public int Compare(string[] x, string[] y)
        {
            // Keys hold the row code at index 0 and specific values from index 1. SpecificFilter[i
            // - 1] says whether specific i is compared, so it needs at least max - 1 entries. A
            // Length of 0 means the comparison runs over the shorter key.
            int max = Length;
            if (max == 0)
                max = Math.Min(x.Length, y.Length);

            if (x.Length == y.Length && x.Length < max)
                max = x.Length; // массив анализируется по наименьшей из двух частей по числу значений в ключе
            
            if (x.Length >= max && y.Length >= max)
            {
                // With max equal to 1, only the row code is compared; otherwise index 0 is skipped
                // and comparison is ordinal. Example: Length 3, filter {true, false}, and keys
                // {"701","A","P"} and {"701","A","Q"} compare only "A" with "A" and give 0.
                for (int i = (max == 1) ? 0 : 1; i < max; i++)   // первый элемент - это код строки
                {
                    if (i < 1 || SpecificFilter[i - 1])
                    {
                        int result = String.CompareOrdinal(x[i], y[i]);
                        if (result != 0)
                            return result;
                    }
                }

                return 0;
            }
            else
            {
                bool bFlg = false;
                // This branch is reached when a key is shorter than max, and values are not
                // compared here. If a key has no specifics, or the shared part has a filtered
                // slot, the shorter key sorts first; otherwise the keys are equal.
                if (Math.Min(x.Length, y.Length) > 1)
                {
                    bFlg = true;    // сначала предполагаем, что значимых разрядов в общей части ключей нет
                    for (int i = 1; i < Math.Min(x.Length, y.Length); i++)
                    {
                        // если хоть один из анализируемых разрядов в ключах значим, сортируем по длине ключа
                        if (SpecificFilter[i - 1])
                        {
                            bFlg = false;
                            break;
                        }
                    }
                }

                // если в одном из ключей значимые разряды уже закончились, 
                // то достаточно сравнить длину массива, чтобы определить старший ключ
                return (bFlg) ? 0 : (x.Length - y.Length);
            }
        }
    }

    [Serializable]
    public class SpecificData
    {
        // ---------------------------------- Конструкторы ----------------------------------
        protected SpecificData()
        {
        }

        public SpecificData(int id, string value)
        {
            Id = id;
            Value = value;
        }
        #region //------------------------------ Свойства ---------------------------------------
        /// <summary>
        /// Индекс спецификации
        /// </summary>
        public int Id { get; protected set; }
        /// <summary>
        /// Собственно спецификация
        /// </summary>
        public string Value { get; protected set; }
        #endregion
    }
}
