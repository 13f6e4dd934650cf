using System;

namespace ZalneTro.Abstractions.Attributes
{
    /// <summary>
    ///     Тип документооборота, к которому относятся транзакции класса
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionPackageAttribute : Attribute
    {
        public TransactionPackageAttribute(Type docFlowType)
        {
            DocFlowType = docFlowType;
        }

        public Type DocFlowType { get; }
    }
}
