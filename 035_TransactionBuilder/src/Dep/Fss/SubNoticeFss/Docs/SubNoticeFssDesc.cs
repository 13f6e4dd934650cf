/*
 * Builds the description file that goes with each notice transaction. It requires
 * ISubNoticeFssDescData and creates a doc record with no crypto operation, then fills its
 * metadata. It serializes the transaction name, form name and RNS as windows-1251 XML, saves that
 * to storage as new content and attaches it as the doc's original content. The docsTypeForCreate
 * argument is never read, which is why the transaction builder can pass null.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Helper.Static.Serialization;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;

using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using TransactionBuilder.DocInfoFillers.Support;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Base;
using TransactionBuilder.Interfaces.Dto;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;
using TransactionBuilder.Support;
using FileProvider.Interfaces;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    ///  Описание к файлам
    /// </summary>
    public class SubNoticeFssDesc : IDocBuilder<SubNotifyFssDocType>
    {
        
        private readonly IDocInfoFiller _docInfoFiller;
        private readonly IFileProvider _fileProvider;
    
        public SubNoticeFssDesc(IDocInfoFiller docInfoFiller, IFileProvider fileProvider)
        {
            _docInfoFiller = docInfoFiller;
            _fileProvider = fileProvider;
        }

     
        /// <inheritdoc />
        public SubNotifyFssDocType TypeOf => SubNotifyFssDocType.SubNoticeFssDesc;

        /// <inheritdoc />
        public IDoc GetFullDocInfo<T>(T supportInputData, IBaseDataForDoc<SubNotifyFssDocType> dataForFiller, IDocsTypeForCreate docsTypeForCreate)
        {
            // Any other input, or null, throws. The message names the generic type argument T
            // rather than the runtime type of the value.
            if (!(supportInputData is ISubNoticeFssDescData baseData))
            {
                throw new Exception("Ожидалось что данные будут типа ISubNoticeFssDescData однако получен [" + typeof(T).Name+"]");
            }

            // No crypto operation is requested for this file, unlike the envelope documents, which
            // use CreateEnvelope.
            var doc = BaseDataBuilder.CreateDocCommonInfo(TypeOfInternalCryptoOperation.None);
             _docInfoFiller.FillDocInfo(doc, dataForFiller);
             var info = new global::FssXmlDecl.SubNoticeFss.SubNoticeFssDesc
             {
                 Type = baseData.TransName,
                 FormName = baseData.DocTypeName,
                 Rns = baseData.Rns
             };

             using (var memStream = new MemoryStream())
             {
                 // The XML is written in windows-1251 rather than the writer's default encoding.
                 XmlSerializationHelper.XmlSerialize(memStream, info, null, new XmlWriterSettings
                 {
                     Encoding = Encoding.GetEncoding("windows-1251")
                 });
                 // Serialization leaves the position at the end, so rewinding lets the storage
                 // call read the whole file.
                 if (memStream.CanSeek)
                     memStream.Seek(0, SeekOrigin.Begin);
                 
                 // The stored content is named File with a .bin extension. This is separate from
                 // the description's file name taken from the packaging settings.
                 var content = new Content()
                 {
                     InternalDocId = Guid.NewGuid(),
                     OriginalFileName = "File",
                     FileExtention = ".bin"
                 };
                 // The stream is disposed right after this call, so storage has to consume it
                 // before returning.
                 _fileProvider.SaveDocToStorage(content, memStream);
                 doc.OriginalContent = content;
             }

             return doc;
        }

    }
}
