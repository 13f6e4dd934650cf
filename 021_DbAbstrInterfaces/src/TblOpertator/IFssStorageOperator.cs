/*
 * Contract for the IFssData store: add a record, or hand the record found by xmid to a callback.
 */
using System;
using DbAbstr.Interfaces.TblDecl;

namespace DbAbstr.Interfaces.TblOpertator
{
    public interface IFssStorageOperator
    {
        void TryFindAndOperateWith(string xmid, Action<IFssData> fssOldDataAction);
        void AddNewData(IFssData newDataToAdd);    
    }
}
