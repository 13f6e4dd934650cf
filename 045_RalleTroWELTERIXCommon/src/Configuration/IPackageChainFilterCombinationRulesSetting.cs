/*
 * Looks up the array of combination rule strings stored under a given string key.
 */
using RalleTro.WELTERIX.Common.Configuration;

namespace RalleTro.WELTERIX.Common.Configuration
{
    public interface IPackageChainFilterCombinationRulesSetting
    {
        string[] GetCombinationRulesByKey(string value);
    }
}
