using System;

namespace EdoHandler.Regulations.Attributes
{
    /// <summary>
    /// Names the transaction type that a handler class handles.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TransactionHandlerTypeAttribute : Attribute
    {
        public TransactionHandlerTypeAttribute(string transactionType)
        {
            TransactionType = transactionType;
        }

        public string TransactionType { get; }
    }
}
