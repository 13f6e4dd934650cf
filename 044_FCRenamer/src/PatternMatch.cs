/*
 * Pairs a regex Match with the pattern text that produced it.
 */
namespace FCRenamer
{
    #region using directives

    using System.Text.RegularExpressions;

    #endregion

    internal class PatternMatch
    {
        public Match Match { get; set; }

        public string UsedPattern { get; set; }
    }
}
