/*
 * Describes how the confirm-read notice document is packaged. It is keyed by
 * NotifyFssDocType.ConfirmRead, declares SOAP XML content that is compressed as content and left
 * unencrypted, and requests a CAdES signature. NoticeFssTransDocBuild finds it by TypeForOperate
 * and hands it to the document builder of the same type.
 */
using Common.Interfaces.Enums;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using CommonModule.Reglament.Department.Fss.Edo.ReqMesFss;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using TransactionBuilder.Interfaces.Dto;
using TransactionBuilder.Interfaces.Dto.AppendData;

namespace TransactionBuilder.Dep.Fss.NotifyFss.NoticeFssDoc.DataForDoc
{
    public class BaseDataForDocConfirmRead : IBaseDataForDoc<NotifyFssDocType>
    {
        public NotifyFssDocType TypeForOperate => NotifyFssDocType.ConfirmRead;
        public string ContentType => "SOAP_XML";
        public bool ToCompress => true;
        public bool ToEncrypt => false;
        public SignFormat SignFormat => SignFormat.Cades;
        public ZipContentType CompressFormat => ZipContentType.Content;
        public string OriginalFileName => "ПодтверждениеПрочтения.xml";
    }
}
