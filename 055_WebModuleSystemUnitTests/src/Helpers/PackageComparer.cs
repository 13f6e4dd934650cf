/*
 * Compares two packages for tests. They count as equal when they are the same reference, or when
 * these all match: the doc-flow id, the crypto provider name, the id and type of each participant
 * (receiver, sender, special operator, system receiver, system sender), and the name and value
 * code of both the transaction type and the doc-flow type.
 */
using ZalneTro.Abstractions.Container.PackageDescription;

namespace WebModuleSystem.UnitTests.Helpers
{
    internal class PackageComparer
    {
        /// <summary>
        /// Returns true for the same instance, which includes both being null, and false when only
        /// one is null. Otherwise it returns a short-circuit AND of member comparisons, so the
        /// first mismatch stops evaluation.
        /// </summary>
        public static bool PackegeEquals( IPackage pack1, IPackage pack2 )
        {
            if( ReferenceEquals( pack1, pack2 ) )
            {
                return true;
            }

            if( pack1 is null )
            {
                return false;
            }

            if( pack2 is null )
            {
                return false;
            }

            // Regulation values such as transaction and doc-flow type must match on both Name and
            // Value.Code, not on just one of them.
            return pack1.DocFlowId == pack2.DocFlowId
                   && pack1.CryptoProvider.CryptoProviderName == pack2.CryptoProvider.CryptoProviderName
                   && pack1.Receiver.Id == pack2.Receiver.Id
                   && pack1.Receiver.Type == pack2.Receiver.Type
                   && pack1.Sender.Id == pack2.Sender.Id
                   && pack1.Sender.Type == pack2.Sender.Type
                   && pack1.SpecialOperator.Id == pack2.SpecialOperator.Id
                   && pack1.SpecialOperator.Type == pack2.SpecialOperator.Type
                   && pack1.SystemReceiver.Id == pack2.SystemReceiver.Id
                   && pack1.SystemReceiver.Type == pack2.SystemReceiver.Type
                   && pack1.SpecialOperator.Id == pack2.SpecialOperator.Id
                   && pack1.TransactionType.Name == pack2.TransactionType.Name
                   && pack1.TransactionType.Value.Code == pack2.TransactionType.Value.Code
                   && pack1.DocFlowType.Name == pack2.DocFlowType.Name
                   && pack1.SystemSender.Id == pack2.SystemSender.Id
                   && pack1.SystemSender.Type == pack2.SystemSender.Type
                   && pack1.DocFlowType.Value.Code == pack2.DocFlowType.Value.Code
                   && pack1.CryptoProvider.CryptoProviderName == pack2.CryptoProvider.CryptoProviderName;
        }
    }
}
