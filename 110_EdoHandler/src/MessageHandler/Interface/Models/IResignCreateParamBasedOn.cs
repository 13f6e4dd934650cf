namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// A stored container to sign again.
    /// </summary>
    public interface IResignCreateParamBasedOn
    {
        IBaseCreateInfo Info { get; }

        string BaseContainerName { get; }

        string DocFlowId { get; }

        string BaseContainerPath { get; }

        string BaseContainerMid { get; }
    }
}
