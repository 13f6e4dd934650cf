/*
 * Host data access for evaluation: the current period, value matrices for a section, and axis
 * ranges. Current and previous values are selected by row, column and specific value lists plus
 * conditional rows; only the current-values call takes the cross-period flag. GetRange resolves a
 * from-to span along one CoordSelector axis, and GetFullRange returns the whole axis.
 */
using System.Collections.Generic;

namespace RenbeTor
{
    public interface IExternalRuntime
    {
        int GetCurrentPeriod { get; }
        RawMatrix<double> GetCurrentValues(int section, ValueList rows, ValueList columns, List<ValueList> specifics, List<string[]> conditionalRows, bool isCrossPeriod);
        RawMatrix<double> GetPreviousValues(int section, ValueList rows, ValueList columns, List<ValueList> specifics, List<string[]> conditionalRows);
        List<string> GetRange(CoordSelector coordSelector, int section, string fromValue, string toValue);
        List<string> GetFullRange(CoordSelector coordSelector, int section);
    }
}
