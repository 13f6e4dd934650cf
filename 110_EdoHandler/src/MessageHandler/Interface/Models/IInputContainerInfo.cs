using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// A received container file with its department, doc flow, transaction and box; the host hands it in.
    /// </summary>
    public interface IInputContainerInfo
    {
        DepartmentType DepartmentType { get; }

        DocFlowType DocFlowType { get; }

        TransactionType TransactionType { get; }

        string Path { get; }

        string Name { get; }

        string MessageId { get; }

        string BoxName { get; }

        IDictionary<string, string> AdditionalData { get; }
    }
}
