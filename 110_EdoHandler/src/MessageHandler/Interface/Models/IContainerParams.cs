using System;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// A loaded container with its box, send date and direction.
    /// </summary>
    public interface IContainerParams
    {
        IContainer Container { get; }

        string BoxName { get; }

        DateTime SendDate { get; }

        DirectionInfo DirectionInfo { get; }
    }
}
