/*
 * Copies the transport settings of one document from the prepared data onto the IDoc, overwriting
 * whatever those properties held: content type, compression, encryption, signature and compression
 * formats, and the original file name.
 */
using System;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.DocInfoFillers
{
    /// <summary>
    /// Класс предоставляет методы для заполнения информации о документе.
    /// </summary>
    public class DocInfoFiller : IDocInfoFiller
    {
        /// <summary>
        /// Заполнить данные о документе
        /// </summary>
        /// <param name="docInfo"></param>
        /// <param name="dataForFill"></param>
        public void FillDocInfo<T>(IDoc docInfo, IBaseDataForDoc<T> dataForFill) where T : Enum
        {
            docInfo.ContentType = dataForFill.ContentType;
            docInfo.IsCompressed = dataForFill.ToCompress;
            docInfo.IsEncrypted = dataForFill.ToEncrypt;
            docInfo.SignFormat = dataForFill.SignFormat;
            docInfo.CompresFormat = dataForFill.CompressFormat;
            docInfo.OriginalFileName = dataForFill.OriginalFileName;
            // Both parts of DocType come from the same enum value, so the two cannot drift apart:
            // TypeInCode is its numeric value via Convert.ToInt32, and Type is its XML
            // serialization name.
            docInfo.DocType = new TypeOf
            {
                TypeInCode = Convert.ToInt32(dataForFill.TypeForOperate),
                Type= XmlSerialConverter.XmlEnumToString(dataForFill.TypeForOperate)
            };
        }
    }
}
