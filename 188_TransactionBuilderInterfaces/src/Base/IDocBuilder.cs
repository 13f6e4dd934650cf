/*
 * Builds the description of one document whose type is an enum value. It works from the input data
 * of any type, the fixed properties of that document type and the set of document types to create.
 */
using System;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using TransactionBuilder.Interfaces.Dto.AppendData;

namespace TransactionBuilder.Interfaces.Base
{
    /// <summary>
    /// Построитель документа одного типа.
    /// </summary>
    public interface IDocBuilder<TDocType> where TDocType : Enum
    {
        TDocType TypeOf { get; }

        IDoc GetFullDocInfo<T>(T supportInputData, IBaseDataForDoc<TDocType> dataForFiller, IDocsTypeForCreate docsTypeForCreate);
    }
}
