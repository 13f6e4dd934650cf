using System.Collections.Generic;

namespace CommonModule.Interfaces.MsgInterfaces.TransRelative
{
    /// <summary>
    /// Contains info about existing relative transactions
    /// If we create docflow then contains ChildDocFlowId or ParentDocFlowId
    /// </summary>
    public interface ITransRelativeInfo
    {
        /// <summary>
        /// Parent and child relations are kept in separate settable sequences; see RelativeType.
        /// </summary>
        IEnumerable<ITransRelative> TransParentsData {  get;  set; }
        IEnumerable<ITransRelative> TransChildsData {  get;  set; }
    }
}
