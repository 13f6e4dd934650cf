using EdoHandler.Regulations.Interfaces.Factories.Enums;

namespace EdoHandler.Regulations.Factories.Enums
{
    /// <summary>
    /// The registered doc flow description factory; it has no members because nothing calls one.
    /// </summary>
    internal class DocFlowDescFactory : IDocFlowDescFactory
    {
    }
}
