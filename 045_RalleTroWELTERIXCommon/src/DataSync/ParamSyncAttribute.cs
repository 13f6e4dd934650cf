/*
 * Attribute for properties that carries sync metadata: display names, data type, filter, order and
 * source names.
 */
using System;

namespace RalleTro.WELTERIX.Common.DataSync
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class ParamSyncAttribute : Attribute
    {
        public string DisplayName { get; set; }

        public string AltDisplayName { get; set; }

        public ParamDataType DataType { get; set; }

        public string Filter { get; set; }

        public int Order { get; set; }

        public string[] Sources { get; set; }

        public ParamSyncAttribute(string displayName)
        {
            DisplayName = displayName;
            // DataType is Simple unless a named argument sets another value.
            DataType = ParamDataType.Simple;
        }
    }
}
