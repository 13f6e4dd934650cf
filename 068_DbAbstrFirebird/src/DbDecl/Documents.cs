/*
 * Property-only holder for stored content: a Uuid key, raw bytes and Cid.
 */
namespace DbAbstr.Firebird.DbDecl
{
    public class Documents : DbAbstr.Interfaces.TblDecl.IContentStore
    {
        public string Uuid { get; set; }

        public byte[] Content { get; set; }
        public int Cid { get; set; }
    }
}
