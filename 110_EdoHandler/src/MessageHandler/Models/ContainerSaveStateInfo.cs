/*
 * Joins a container's state info, its short description and a ContainerStatus into one
 * IContainerSaveStateInfo object, all as plain settable properties.
 */
using Common.Interfaces.Models.ProgressContainer;
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Models
{
    public class ContainerSaveStateInfo : IContainerSaveStateInfo
    {
        /// <inheritdoc />
        public ContainerStateInfo Info { get; set; }

        /// <inheritdoc />
        public IContainerShortDescription Description { get; set; }

        /// <inheritdoc />
        public ContainerStatus Status { get; set; }
    }
}
