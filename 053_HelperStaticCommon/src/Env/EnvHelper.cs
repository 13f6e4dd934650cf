/*
 * Resolves a boolean launch setting: a non-empty environment variable overrides the configured
 * value, otherwise the configured value is used.
 */
namespace Helper.Static.Common.Env;

public class EnvHelper
{
    /// <summary>
    /// Получает информацию настроек запуска из окружения
    /// </summary>
    public static bool GetAndCompareInfoFromInvernoment(string nameOfParametr, bool configInfo)
    {
        var getFromEnv = Environment.GetEnvironmentVariable(nameOfParametr);

        if (!string.IsNullOrEmpty(getFromEnv))
            return getFromEnv.ToLower().Equals("true", StringComparison.InvariantCultureIgnoreCase);
        
        return configInfo;
    }

    public static bool GetAndCompareInfoFromInvernoment(string nameOfParametr, string configInfo)
    {
        // The config string counts as true when it ends with "true", ignoring case, so "IsTrue"
        // qualifies.
        return GetAndCompareInfoFromInvernoment(nameOfParametr,
            configInfo.EndsWith("true", StringComparison.InvariantCultureIgnoreCase));
    }
}
