namespace Router.Fss;

/// <summary>
/// Константы
/// </summary>
public static class Constants
{
    /// <summary>
    /// Роут контроллеров FSS
    /// </summary>
    public const string ApiFssRoute = "api/fss";
}
