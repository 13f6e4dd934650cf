/*
 * Tests a file name against one rename mask and its exclusion masks. Each mask is expanded by
 * RegexPatterns.ProcessPattern, anchored to the whole name and matched ignoring case.
 */
namespace FCRenamer
{
    #region using directives

    using System.Linq;
    using System.Text.RegularExpressions;

    #endregion

    internal class Pattern
    {
        private readonly string[] _excludedMasks;

        public Pattern(string mask, string[] excludedMasks)
        {
            Mask = mask;
            _excludedMasks = excludedMasks;
        }

        public string Mask { get; }

        public bool Match(string filName)
        {
            if (Regex.Match(filName, "^" + RegexPatterns.ProcessPattern(Mask, RegexPatterns.ePatMod.NoMod) + "$", RegexOptions.IgnoreCase).Success)
            {
                // Если совпадает по основному паттерну, то нужно исключить возможные исключения.
                if (_excludedMasks.Any(v => Regex.Match(filName, "^" + RegexPatterns.ProcessPattern(v, RegexPatterns.ePatMod.NoMod) + "$", RegexOptions.IgnoreCase).Success))
                {
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
