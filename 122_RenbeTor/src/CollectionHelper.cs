using System;
using System.Collections.Generic;

namespace RenbeTor
{
    /// <summary>
    /// Класс расширения функционала по работе с коллекциями
    /// </summary>
    public static class CollectionHelper
    {
        /// <summary>
        /// Метод настраивает возвращает немного подчищенный список значений
        /// </summary>
        public static IEnumerable<T> CheapDistinct<T>(IEnumerable<T> source)
        {
            return CheapDistinct(source, Comparer<T>.Default);
        }

        /// <summary>
        /// Метод настраивает возвращает немного подчищенный список значений
        /// </summary>
        public static IEnumerable<T> CheapDistinct<T>(IEnumerable<T> source, IComparer<T> comparer)
        {
            // These checks run only on the first enumeration, because the method is an iterator.
            if (source == null) throw new ArgumentNullException("source");
            if (comparer == null) throw new ArgumentNullException("comparer");
            using (var iterator = source.GetEnumerator())
            {
                if (iterator.MoveNext())
                {
                    var previous = iterator.Current;
                    // Only adjacent duplicates are dropped, so 1,1,2,1 gives 1,2,1. Full
                    // deduplication needs sorted input. An empty source yields nothing.
                    while (iterator.MoveNext())
                        if (comparer.Compare(previous, iterator.Current) != 0)
                        {
                            yield return previous;
                            previous = iterator.Current;
                        }
                    yield return previous;
                }
            }
        }

        /// <summary>
        /// Метод объединяет две коллекции в одну, упорядоченную по умолчанию и возвращает 
        /// результат
        /// </summary>
        public static IEnumerable<T> Merge<T>(IEnumerable<T> source1, IEnumerable<T> source2)
        {
            return Merge(source1, source2, Comparer<T>.Default);
        }


        /// <summary>
        /// Метод объединяет две коллекции в одну, упорядоченную по умолчанию и возвращает 
        /// результат
        /// </summary>
        public static IEnumerable<T> Merge<T>(IEnumerable<T> source1, IEnumerable<T> source2, IComparer<T> comparer)
        {
            if (source1 == null) throw new ArgumentNullException("source1");
            if (source2 == null) throw new ArgumentNullException("source2");
            if (comparer == null) throw new ArgumentNullException("comparer");

            using (var iterator1 = source1.GetEnumerator())
            using (var iterator2 = source2.GetEnumerator())
            {
                // Both inputs must already be ordered by the comparer, or the output is not
                // ordered.
                bool iteratorHasValue1 = iterator1.MoveNext();
                bool iteratorHasValue2 = iterator2.MoveNext();

                while (iteratorHasValue1 && iteratorHasValue2)
                {
                    int result = comparer.Compare(iterator1.Current, iterator2.Current);
                    if (result < 0)
                    {
                        yield return iterator1.Current;
                        iteratorHasValue1 = iterator1.MoveNext();
                    }
                    else if (result > 0)
                    {
                        yield return iterator2.Current;
                        iteratorHasValue2 = iterator2.MoveNext();
                    }
                    else
                    {
                        // Equal heads yield one element and advance both inputs. For example,
                        // {1,2,2} and {2,3} give 1,2,2,3.
                        yield return iterator1.Current;
                        iteratorHasValue1 = iterator1.MoveNext();
                        iteratorHasValue2 = iterator2.MoveNext();
                    }
                }

                // Whatever remains in the longer input is passed through as is.
                while (iteratorHasValue1)
                {
                    yield return iterator1.Current;
                    iteratorHasValue1 = iterator1.MoveNext();
                }

                while (iteratorHasValue2)
                {
                    yield return iterator2.Current;
                    iteratorHasValue2 = iterator2.MoveNext();
                }
            }
        }

        /// <summary>
        /// Метод объединяет две коллекции в одну, упорядоченную по умолчанию
        /// и удаляет дубликаты. Возвращает результат
        /// </summary>
        public static IEnumerable<T> DistinctMerge<T>(IEnumerable<T> source1, IEnumerable<T> source2)
        {
            return DistinctMerge(source1, source2, Comparer<T>.Default);
        }

        /// <summary>
        /// Метод объединяет две коллекции в одну, упорядоченную по умолчанию
        /// и удаляет дубликаты. Возвращает результат
        /// </summary>
        public static IEnumerable<T> DistinctMerge<T>(IEnumerable<T> source1, IEnumerable<T> source2, IComparer<T> comparer)
        {
            // Removes the duplicates that survive the merge. The result is a distinct ordered set
            // only when both inputs are ordered.
            return CheapDistinct(Merge(source1, source2, comparer), comparer);
        }
    }
}
