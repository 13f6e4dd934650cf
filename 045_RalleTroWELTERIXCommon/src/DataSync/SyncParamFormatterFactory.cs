/*
 * Picks a formatter out of a fixed array by its ParamDataType. The array is required at
 * construction.
 */
using System;
using System.Linq;

namespace RalleTro.WELTERIX.Common.DataSync
{
    public class SyncParamFormatterFactory : ISyncParamFormatterFactory
    {
        private readonly ISyncParamFormatter[] _formatters;

        public SyncParamFormatterFactory(ISyncParamFormatter[] formatters)
        {
            if (formatters == null)
                throw new ArgumentNullException("formatters");

            _formatters = formatters;
        }

        public ISyncParamFormatter GetFormatter(ParamDataType dataType)
        {
            // The first match wins, so a later formatter with the same data type is never
            // returned. No match throws ArgumentOutOfRangeException rather than returning null.
            var result = _formatters.FirstOrDefault(f => f.ParamDataType == dataType);

            if (result == null)
                throw new ArgumentOutOfRangeException("dataType");

            return result;
        }
    }
}
