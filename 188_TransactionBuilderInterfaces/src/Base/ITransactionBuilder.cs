using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;

namespace TransactionBuilder.Interfaces.Base
{
    /// <summary>
    /// Строитель транзакций.
    /// </summary>
    public interface ITransactionBuilder
    {
        /// <summary>
        /// Turns the build information of a transaction into its transaction information.
        /// </summary>
        ITransInfo Build(ITransBuildInfo buildInfo);
    }
}
