/*
 * Input for CreateResignMessage: the base container is opened from BaseContainerPath under
 * BaseContainerName, BaseContainerMid becomes the answer header's parent mid, and Info supplies
 * the transaction type, box and save path.
 */
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Models
{
    public class ResignCreateParamBasedOn : IResignCreateParamBasedOn
    {
        /// <inheritdoc />
        public IBaseCreateInfo Info { get; set; }

        /// <inheritdoc />
        public string BaseContainerName { get; set; }

        /// <inheritdoc />
        public string DocFlowId { get; set; }

        /// <inheritdoc />
        public string BaseContainerPath { get; set; }

        /// <inheritdoc />
        public string BaseContainerMid { get; set; }
    }
}
