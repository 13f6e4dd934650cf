/*
 * Enumerates the expression kinds: rule, condition and period clause.
 */
namespace RenbeTor
{
    public enum ExpressionType
    {
        Rule,
        Condition,
        PeriodClause
    }
}
