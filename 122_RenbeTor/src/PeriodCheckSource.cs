/*
 * External runtime for period checks that can answer only one question, the current period number.
 * Every value or range lookup throws NotSupportedException, so it suits only formulas that read
 * NP.
 */
using System;
using System.Collections.Generic;

namespace RenbeTor
{
  internal class PeriodCheckSource : IExternalRuntime
  {
    private readonly int _year;
    private readonly int _periodNumber;
    /// <summary>
    /// Keeps the last two digits of the stored period code, e.g. 304 gives 4.
    /// </summary>
    public int GetCurrentPeriod { get { return _periodNumber%100; } }

    public PeriodCheckSource(int year, int periodNumber)
    {
      _year = year;
      _periodNumber = periodNumber;
    }

    public RawMatrix<double> GetCurrentValues(int section, ValueList rows, ValueList columns, List<ValueList> specifics,
                                              List<string[]> conditionalRows, bool isCrossPeriod)
    {
      // Period conditions never read report values, so this source refuses the call.
      throw new NotSupportedException();
    }

    public RawMatrix<double> GetPreviousValues(int section, ValueList rows, ValueList columns, List<ValueList> specifics,
                                               List<string[]> conditionalRows)
    {
      throw new NotSupportedException();
    }

    public List<string> GetRange(CoordSelector coordSelector, int section, string fromValue, string toValue)
    {
      throw new NotSupportedException();
    }

    public List<string> GetFullRange(CoordSelector coordSelector, int section)
    {
      throw new NotSupportedException();
    }
  }
}
