/*
 * Returns the formatter that handles a given ParamDataType.
 */
namespace RalleTro.WELTERIX.Common.DataSync
{
    public interface ISyncParamFormatterFactory
    {
        ISyncParamFormatter GetFormatter(ParamDataType dataType);
    }
}
