/*
 * Contract for the content store: add a record, fetch one by uuid, or test whether a uuid exists.
 */
using DbAbstr.Interfaces.TblDecl;

namespace DbAbstr.Interfaces.TblOpertator
{
    public interface IContentStorageOperator
    {
        void AddNewContent(IContentStore newContentInfo);
        IContentStore GetContentFromStore(string uuid);
        bool CheckContentExist(string uuid);
    }
}
