/*
 * Adds to IFormatProviderBase the FormatVersion that this provider handles.
 */
using PoA.Common.BaseTypes.Enums;

namespace PoA.Interface.StorageAdapter
{
    public interface IFormatProviderBaseFormatType : IFormatProviderBase
    {
        FormatVersion FormatType { get; }
    }
}
