namespace EdoHandler.Regulations.Interfaces.Factories.Enums
{
    /// <summary>
    /// Factory of doc flow descriptions that the handler registers; nothing in the module calls it
    /// yet, so it declares no members.
    /// </summary>
    public interface IDocFlowDescFactory
    {
    }
}
