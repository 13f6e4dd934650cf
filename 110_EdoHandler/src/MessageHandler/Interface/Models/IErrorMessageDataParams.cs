using System;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// Doc flow of an error message that has no regular data.
    /// </summary>
    public interface IErrorMessageDataParams
    {
        string DocFlowId { get; }

        DocFlowType DocFlowType { get; }

        string BoxName { get; }

        DateTime Date { get; }
    }
}
