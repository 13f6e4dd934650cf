/*
 * Reads a typed setting by key. The optional defaultValue is default(T) when omitted.
 */
namespace RalleTro.WELTERIX.Common.Interfaces
{
    public interface ICommonApplicationSettingsProvider
    {
        T GetSettingByKey<T>(string settingKey, T defaultValue = default(T));
    }
}
