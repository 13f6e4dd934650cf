/*
 * Collects the outcome of running an expression: for each section, the set of row keys the
 * expression touched, and a nested map of error details keyed by section, row key and a second
 * string key. PutValues fills the affected set under a lock as matrices arrive. The explicit
 * interface members turn both maps into sorted per-section lists of row keys for display.
 */
using System.Collections;
using System.Collections.Generic;

namespace RenbeTor
{
    public class ExpressionRunResult : IGatherSource, IExpressionRunResultRepresentation
    {
        /// <summary>
        /// Maps a section code to its set of row keys, each key being the row's cells joined by
        /// commas; the set drops duplicate keys.
        /// </summary>
        private readonly Dictionary<int, HashSet<string>> _affectedRows = new Dictionary<int, HashSet<string>>();
        private readonly Dictionary<int, Dictionary<string, Dictionary<string, List<ResultDetail>>>> _erroneousRows =
            new Dictionary<int, Dictionary<string, Dictionary<string, List<ResultDetail>>>>();
        private readonly object _valuesLock = new object();

        public IDictionary<int, HashSet<string>> AffectedRows
        {
            get { return _affectedRows; }
        }

        public IDictionary<int, Dictionary<string, Dictionary<string, List<ResultDetail>>>> ErroneousRows
        {
            get { return _erroneousRows; }
        }

        Dictionary<int, List<string>> IExpressionRunResultRepresentation.AffectedRows
        {
            get
            {
                // The copy is taken under the same lock PutValues uses, so it does not run while
                // rows are being added.
                lock (_valuesLock)
                {
                    var affectedRows = new Dictionary<int, List<string>>();
                    foreach (KeyValuePair<int, HashSet<string>> kv in _affectedRows)
                    {
                        affectedRows[kv.Key] = new List<string>(kv.Value.Count);
                        foreach (string value in kv.Value)
                            affectedRows[kv.Key].Add(value);
                        // Keys are ordered by AlphanumComparator; the result is a new dictionary,
                        // so callers can change it without touching the stored sets.
                        affectedRows[kv.Key].Sort(new AlphanumComparator());
                    }
                    return affectedRows;
                }
            }
        }

        Dictionary<int, List<string>> IExpressionRunResultRepresentation.ErroneousRows
        {
            get
            {
                var erroneousRows = new Dictionary<int, List<string>>();
                // Section 0 and the row key "_" are left out of these lists, though their details
                // stay reachable through Errors.
                foreach (KeyValuePair<int, Dictionary<string, Dictionary<string, List<ResultDetail>>>> kv in _erroneousRows)
                    if (kv.Key != 0)
                    {
                        erroneousRows[kv.Key] = new List<string>(kv.Value.Count);
                        foreach (var value in kv.Value)
                            if (value.Key != "_" )
                                erroneousRows[kv.Key].Add(value.Key);
                        erroneousRows[kv.Key].Sort(new AlphanumComparator());
                    }
                return erroneousRows;
            }
        }

        Dictionary<int, Dictionary<string, Dictionary<string, List<ResultDetail>>>> IExpressionRunResultRepresentation.Errors
        {
            get { return _erroneousRows; }
        }

        public void PutValues(int section, RawMatrix<double> matrix, bool current)
        {
            // Only matrices flagged as current are recorded; all others are ignored.
            if (current)
            {
                lock (_valuesLock)
                {
                    if (!_affectedRows.ContainsKey(section))
                        _affectedRows[section] = new HashSet<string>();

                    // A row {"3","1"} becomes the key "3,1", so equal rows coming from different
                    // matrices are stored once.
                    foreach (string[] row in matrix.Rows)
                        _affectedRows[section].Add(string.Join(",",row));
                }
            }
        }
    }
}
