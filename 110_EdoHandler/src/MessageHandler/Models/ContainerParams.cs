/*
 * Bundles a loaded IContainer with its box name, send date and the DirectionInfo computed for it,
 * as settable IContainerParams properties with no logic of their own.
 */
using System;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Models
{
    public class ContainerParams : IContainerParams
    {
        /// <inheritdoc />
        public IContainer Container { get; set; }

        /// <inheritdoc />
        public string BoxName { get; set; }

        /// <inheritdoc />
        public DateTime SendDate { get; set; }

        /// <inheritdoc />
        public DirectionInfo DirectionInfo { get; set; }
    }
}
