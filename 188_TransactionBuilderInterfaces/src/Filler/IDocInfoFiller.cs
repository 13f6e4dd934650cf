/*
 * Fills a document's description from the fixed properties of its type, for any enum of document
 * types.
 */
using System;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using TransactionBuilder.Interfaces.Dto.AppendData;

namespace TransactionBuilder.Interfaces.Filler
{
    public interface IDocInfoFiller
    {
        void FillDocInfo<T>(IDoc docInfo, IBaseDataForDoc<T> dataForFill) where T : Enum;
    }
}
