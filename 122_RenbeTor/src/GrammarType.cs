/*
 * Grammar variants: a control grammar and a period-clause grammar.
 */
namespace RenbeTor
{
    public enum GrammarType
    {
        Control,
        PeriodClause
    }
}
