/*
 * Describes a package header: the doc flow id, five parties (sender, receiver, their system
 * counterparts and a special operator), the doc flow and transaction types, and the crypto
 * provider.
 */
using ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Abstractions.Container.PackageDescription
{
    /// <summary>
    ///     Описание пакета
    /// </summary>
    public interface IPackage
    {
        string DocFlowId { get; set; }

        ISubject Sender { get; set; }

        ISubject Receiver { get; set; }

        ISubject SystemSender { get; set; }

        ISubject SystemReceiver { get; set; }

        ISubject SpecialOperator { get; set; }

        DocFlowType DocFlowType { get; set; }

        TransactionType TransactionType { get; set; }

        ICryptoProviderInfo CryptoProvider { get; set; }
    }
}
