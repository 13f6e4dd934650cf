/*
 * Settable IErrorMessageDataParams implementation that names a doc flow by its id and DocFlowType,
 * together with a box name and a date; it holds data only.
 */
using System;
using EdoHandler.MessageHandler.Interface.Models;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models
{
    public class ErrorMessageDataParams : IErrorMessageDataParams
    {
        /// <inheritdoc />
        public string DocFlowId { get; set; }

        /// <inheritdoc />
        public DocFlowType DocFlowType { get; set; }

        /// <inheritdoc />
        public string BoxName { get; set; }

        /// <inheritdoc />
        public DateTime Date { get; set; }
    }
}
