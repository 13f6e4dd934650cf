/*
 * Kinds of parameter data used to pick a sync formatter.
 */
namespace RalleTro.WELTERIX.Common.DataSync
{
    public enum ParamDataType
    {
        Simple = 0,
        Address = 1,
        Phone = 2
    }
}
