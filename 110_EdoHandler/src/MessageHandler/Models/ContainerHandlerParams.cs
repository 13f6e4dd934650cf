/*
 * Settable implementation of IContainerHandlerParams describing a received container: the path of
 * its stored stream, its name and box, the date it was sent, and the MessageId, MId and ParentMid
 * identifiers kept as plain strings.
 */
using System;
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Models
{
    public class ContainerHandlerParams : IContainerHandlerParams
    {
        /// <inheritdoc />
        public string ContainerStreamPath { get; set; }

        /// <inheritdoc />
        public string ContainerName { get; set; }

        /// <inheritdoc />
        public string BoxName { get; set; }

        /// <inheritdoc />
        public DateTime SentDate { get; set; }

        /// <inheritdoc />
        public string MessageId { get; set; }

        /// <inheritdoc />
        public string MId { get; set; }

        /// <inheritdoc />
        public string ParentMid { get; set; }
    }
}
