/*
 * Orders strings by splitting both into alternating runs of digits and non-digits and comparing
 * the runs pair by pair. Digit runs that both parse as long compare by value; all other runs
 * compare as strings. The first unequal pair decides the result, so "a9" sorts before "a10"
 * because 9 < 10.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RenbeTor
{
	/// <summary>
	/// Implement alphanumeric comparison of strings.  
	/// </summary>
    public class AlphanumComparator : IComparer<string>
    {
        #region Private Methods

        /// <summary>
        /// True when ch is the same kind as otherCh, the first character of the current run: both
        /// digits or both non-digits. This is what ends a run at each digit/non-digit boundary.
        /// </summary>
        private bool InChunk(char ch, char otherCh)
        {
            var type = ChunkType.Alphanumeric;

            if (char.IsDigit(otherCh))
                type = ChunkType.Numeric;

            return !(type == ChunkType.Alphanumeric && char.IsDigit(ch) || type == ChunkType.Numeric && !char.IsDigit(ch));
        }

        private enum ChunkType { Alphanumeric, Numeric };

        #endregion

        public int Compare(string x, string y)
        {
            string s1 = x;
            string s2 = y;
            // A null on either side counts as equal to anything.
            if (s1 == null || s2 == null)
                return 0;
            int thisMarker = 0;
            int thatMarker = 0;
            while (thisMarker < s1.Length || thatMarker < s2.Length)
            {
                // If every run so far was equal and x ran out first, x sorts first: "ab" vs "ab1"
                // gives -1.
                if (thisMarker >= s1.Length)
                    return -1;
                if (thatMarker >= s2.Length)
                    return 1;

                char thisCh = s1[thisMarker];
                char otherCh = s2[thatMarker];

                var sb1 = new StringBuilder();
                var sb2 = new StringBuilder();

                // Collects the next run from s1: the first character always starts it, and the
                // loop stops at the first character of the other kind.
                while (thisMarker < s1.Length && (sb1.Length == 0 || InChunk(thisCh, sb1[0])))
                {
                    sb1.Append(thisCh);
                    thisMarker++;
                    if (thisMarker < s1.Length)
                        thisCh = s1[thisMarker];
                }

                while (thatMarker < s2.Length && (sb2.Length == 0 || InChunk(otherCh, sb2[0])))
                {
                    sb2.Append(otherCh);
                    thatMarker++;
                    if (thatMarker < s2.Length)
                        otherCh = s2[thatMarker];
                }

                int result = 0;

                long num1, num2;
                // A digit run too long for long fails to parse, so it falls through to the string
                // comparison below.
                if (long.TryParse(sb1.ToString(), out num1)
                    && long.TryParse(sb2.ToString(), out num2))
                {
                    if (num1 < num2)
                        result = -1;

                    if (num1 > num2)
                        result = 1;
                }
                else
                    result = sb1.ToString().CompareTo(sb2.ToString());

                if (result != 0)
                    return result;
            }
            return 0;
        }
    }
}
