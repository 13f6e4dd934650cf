/*
 * A single-member enum whose only value, Kpp, is 0.
 */
namespace RalleTro.WELTERIX.Common
{
    public enum ExchangeDirectionExtensionType
    {
        Kpp = 0
    }
}
