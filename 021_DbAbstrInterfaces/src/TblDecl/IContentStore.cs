/*
 * Shape of a content record: a Uuid string, a raw byte array and an int Cid.
 */
namespace DbAbstr.Interfaces.TblDecl
{
    public interface IContentStore
    {
        string Uuid { get; set; }
        byte[] Content { get; set; }
        int Cid { get; set; }
    }
}
