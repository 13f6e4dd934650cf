/*
 * Property-only record for a document-flow transaction row: flow and message identifiers, integer
 * type and status codes, metadata text and Cid.
 */
namespace DbAbstr.Firebird.DbDecl
{
    public class DocFlowTrans : DbAbstr.Interfaces.TblDecl.IDocFlowTrans
    {
        public string DocFlowId { get; set; }

        public string DepType { get; set; }

        public string MsgId { get; set; }

        public int DocFlowType { get; set; }

        public int TransType { get; set; }

        public string MetaInfo { get; set; }

        public int TransStatus { get; set; }

        public int Cid { get; set; }
    }
}
