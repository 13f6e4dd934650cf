using Common.Interfaces.Support;
using CommonModule.Interfaces.PackageDesc.Common;

namespace CommonModule.Interfaces.MsgInterfaces.TransRelative
{
    /// <summary>
    /// Contains info about existing relative transactions
    /// If we create docflow then contains ChildDocFlowId or ParentDocFlowId
    /// </summary>
    public interface ITransRelative
    {
        /// <summary>
        /// Describes a related transaction by its doc flow type, transaction type and message id.
        /// </summary>
        ITypeOf DocCircType { get;  set; }
        ITypeOf TransType { get; set; }
        string MsgId { get; set; }
    }
}
