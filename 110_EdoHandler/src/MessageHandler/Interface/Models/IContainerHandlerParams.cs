using System;

namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// An incoming container file and the mail data it came with.
    /// </summary>
    public interface IContainerHandlerParams
    {
        string ContainerStreamPath { get; }

        string ContainerName { get; }

        string BoxName { get; }

        DateTime SentDate { get; }

        string MessageId { get; }

        string MId { get; }

        string ParentMid { get; }
    }
}
