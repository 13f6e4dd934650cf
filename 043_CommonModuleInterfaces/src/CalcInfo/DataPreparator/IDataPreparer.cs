using System.Collections.Generic;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Interfaces.PackageDesc.PackageCommunication;
using System;

namespace CommonModule.Interfaces.CalcInfo.DataPreparator
{
    /// <summary>
    /// TPackageDescInput is the raw source form of a package. Its comment says
    /// CheckThatObjIsNormalType builds one from an untyped object and throws on null input.
    /// </summary>
    public interface IDataPreparer<TPackageDescInput>
    {
        /// <summary>
        /// Fabric method. Create input data based on input data.
        /// If input datus null CreatePackageDescError exception throws
        /// </summary>
        /// <param name="inputData"></param>
        TPackageDescInput CheckThatObjIsNormalType(object inputData);
        
        /// <summary>
        /// Create packageDesc which based on source and what we have from sourcr
        /// like info from xml or json
        /// </summary>
        /// <param name="packageSourceDesc">Input data to prepare PackageDesc</param>
        /// <param name="pathToUnzipSource">Path to source were all put in</param>
        /// <typeparam name="TDocFlowType">Edo type</typeparam>
        /// <typeparam name="TTransType">Trans type</typeparam>
        /// <typeparam name="TDocTypeEnum">Doc type</typeparam>
        IPackageDesc GetAllPackageDescByInputData<TDocFlowType, TTransType, TDocTypeEnum>(TPackageDescInput packageSourceDesc, IFormatDetector<TDocFlowType> formatDetector, string pathToUnzipSource)
            where TDocFlowType : Enum
            where TTransType : Enum
            where TDocTypeEnum : Enum;

        /// <summary>
        /// Each Prepare method below fills one part of IPackageDesc from the same source:
        /// recipient, transaction type, doc flow type, sender type and sender.
        /// </summary>
        IPackageRecepient PreparePackageRecepient(TPackageDescInput packageSourceDesc);
        /// <summary>
        /// The enum type argument names the enum that the transaction type is read as.
        /// </summary>
        ITypeOf PrepareTransType<TTransTypeEnum>(TPackageDescInput packageSourceDesc) where TTransTypeEnum : Enum;
        /// <summary>
        /// The enum type argument names the enum that the doc flow type is read as.
        /// </summary>
        ITypeOf PrepareDocCircType<TDocFlowTypeEnum>(TPackageDescInput packageSourceDesc) where TDocFlowTypeEnum : Enum;
        /// <summary>
        /// Returns the sender type; IPackageDesc reads Sender according to SenderType, so the two
        /// results should come from the same source.
        /// </summary>
        IPackageSenderType PreparePackageSos(TPackageDescInput packageSourceDesc);
        IPackageSender PreparePackageSender(TPackageDescInput packageSourceDesc);

        /// <summary>
        /// Calc docs from input data based on info
        /// </summary>
        /// <param name="formatDetector">Type of edo</param>
        /// <param name="transType">Type of trans</param>
        /// <param name="packageSourceDesc">Input dagta by which will be calc docs</param>
        /// <param name="pathToTempFolder">Path to unzip source like folder with photo etc</param>
        /// <typeparam name="TDocFlowType">Type of edo</typeparam>
        /// <typeparam name="TDocTypeEnum">Type of docs</typeparam>
        IEnumerable<IDoc> PrepareDocInf<TDocFlowType, TDocTypeEnum>(IFormatDetector<TDocFlowType> formatDetector,ITypeOf transType,
            TPackageDescInput packageSourceDesc, string pathToTempFolder) where TDocFlowType : Enum where TDocTypeEnum : Enum;

        /// <summary>
        /// Create signature content
        /// </summary>
        /// <param name="packageSignInfo">Data that contains info about signs</param>
        /// <param name="indexOf">Index of doc in array of docs by which signature will be checked</param>
        /// <param name="pathToTempFolder">Folder where doc and sign will be placed</param>
        IEnumerable<ISignContent> PrepareSignDoc(TPackageDescInput packageSignInfo,int indexOf, string pathToTempFolder);
    }

    
}
