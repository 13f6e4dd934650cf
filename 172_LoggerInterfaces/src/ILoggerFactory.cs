/*
 * Creates a logger whose category is the given type argument.
 */
namespace Logger.Interfaces
{
    public interface ILoggerFactory
    {
        ILogger<TCategoryName> CreateLogger<TCategoryName>();
    }
}
