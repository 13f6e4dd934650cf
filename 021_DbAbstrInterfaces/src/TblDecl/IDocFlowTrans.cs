/*
 * Shape of one IDocFlowTrans record: eight settable properties, four strings and four ints,
 * including MsgId and Cid.
 */
namespace DbAbstr.Interfaces.TblDecl
{
    public interface IDocFlowTrans
    {
        string DocFlowId { get; set; }
        string DepType { get; set; }
        string MsgId { get; set; }
        int DocFlowType { get; set; }
        int TransType { get; set; }
        string MetaInfo { get; set; }
        /// <summary>
        /// Integer here, unlike IFssData.TransStatus, which is a string.
        /// </summary>
        int TransStatus { get; set; }
        int Cid { get; set; }
    }
}
