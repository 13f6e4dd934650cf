using EdoHandler.Regulations.Models.HeaderGenerator;

namespace EdoHandler.Regulations.Interfaces.Handlers.HeaderGenerator
{
    /// <summary>
    /// Builds the mail header of an outgoing container.
    /// </summary>
    public interface IMessageHeaderGenerator
    {
        HeaderGeneratedResult Generate(NewHeaderDescription newHeaderDescription);
    }
}
