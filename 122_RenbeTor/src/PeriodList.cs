using System.Collections.Generic;

namespace RenbeTor
{
  /// <summary>
  /// Класс описывающий список отчётных периодов
  /// </summary>
  internal class PeriodList : List<int>
  {
    /// <summary>
    /// A named type lets the runtime register it as a separate operand type, while List&lt;int&gt;
    /// lets "in" cast it directly.
    /// </summary>
    public PeriodList()
    {
    }
  }
}
