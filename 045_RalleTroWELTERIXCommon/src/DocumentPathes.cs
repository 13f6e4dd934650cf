/*
 * Central catalogue of element paths used to read and write fields in structured documents.
 * Grouping them in one place keeps every caller on the same spelling. The values are static
 * readonly fields, not constants, so they are bound at run time and cannot be used in switch cases
 * or attribute arguments.
 */
namespace RalleTro.WELTERIX.Common
{
    public static class DocumentPathes
    {
        /// <summary>
        /// These paths are all under the same service-section root and mark import flags, origin,
        /// the chosen department, the initial program version and the document number.
        /// </summary>
        public static readonly string ImportIndication = "/СлужебныйРаздел/ПризнакИмпорта";
        public static readonly string ThroughImportIndication = "/СлужебныйРаздел/ПризнакСквозногоИмпорта";
        public static readonly string FromRequisite = "/СлужебныйРаздел/ИзРеквизитов";
        public static readonly string SelectedDepartment = "/СлужебныйРаздел/ВыбранноеПодразделение";
        public static readonly string InitialProgramVersion = "/СлужебныйРаздел/ВерсПрогИсходное";
        public static readonly string DocumentNumber = "/СлужебныйРаздел/НомерДокумента";

        /// <summary>
        /// Letter fields sit under a separate letter root, except the attachment, which has its own
        /// root.
        /// </summary>
        public static readonly string LetterName = "/Письмо/Тема";
        public static readonly string LetterBody = "/Письмо/Текст";
        public static readonly string LetterAttachment = "/Вложения/Вложение";
        public static readonly string LetterRecipientOrgName = "/Письмо/НаимОрг";
        public static readonly string LetterRecipientInn = "/Письмо/ИННЮЛ";
        public static readonly string LetterRecipientKpp = "/Письмо/КПП";
        public static readonly string LetterSenderInn = "/Письмо/ИНН_ОТПР";
        public static readonly string LetterSenderKpp = "/Письмо/КПП_ОТПР";
        /// <summary>
        /// This one lives under a different root from the other letter paths.
        /// </summary>
        public static readonly string DealNumber = "/Файл/DealNumber";

        /// <summary>
        /// Sender contact details form a nested subsection of the service section.
        /// </summary>
        public static readonly string SenderDepartment = "/СлужебныйРаздел/Контакты/Отправитель/Подразделение";
        public static readonly string SenderPerson = "/СлужебныйРаздел/Контакты/Отправитель/ФИО";
        public static readonly string SenderContact = "/СлужебныйРаздел/Контакты/Отправитель/Контакты";

        /// <summary>
        /// The receiver paths mirror the sender paths plus a department identifier.
        /// </summary>
        public static readonly string ReceiverDepartmentId = "/СлужебныйРаздел/Контакты/Получатель/ИдентификаторПодразделения";
        public static readonly string ReceiverDepartment = "/СлужебныйРаздел/Контакты/Получатель/Подразделение";
        public static readonly string ReceiverPerson = "/СлужебныйРаздел/Контакты/Получатель/ФИО";
        public static readonly string ReceiverContact = "/СлужебныйРаздел/Контакты/Получатель/Контакты";

        /// <summary>
        /// This is the deepest path here, nested under an extra additional-data level.
        /// </summary>
        public static readonly string PhotoGuardImageIds = "/СлужебныйРаздел/Дополнительно/ИзображенияPhotoGuard/Идентификаторы";

        /// <summary>
        /// Two signers are kept as parallel sets of four fields, distinguished only by the 1 or 2
        /// in the element name.
        /// </summary>
        public static readonly string Signer1_FIO = "/СлужебныйРаздел/Подписант1_ФИО";
        public static readonly string Signer1_Position = "/СлужебныйРаздел/Подписант1_Должность";
        public static readonly string Signer1_CertificateSerialNumber = "/СлужебныйРаздел/Подписант1_СерийныйНомер";
        public static readonly string Signer1_CertificateExpiredDate = "/СлужебныйРаздел/Подписант1_СрокДействия";
        public static readonly string Signer2_FIO = "/СлужебныйРаздел/Подписант2_ФИО";
        public static readonly string Signer2_Position = "/СлужебныйРаздел/Подписант2_Должность";
        public static readonly string Signer2_CertificateSerialNumber = "/СлужебныйРаздел/Подписант2_СерийныйНомер";
        public static readonly string Signer2_CertificateExpiredDate = "/СлужебныйРаздел/Подписант2_СрокДействия";


        /// <summary>
        /// Unlike the entries above, this path and the next two have no leading slash. Code that
        /// joins or matches paths must not assume a uniform form.
        /// </summary>
        public static readonly string PathToOutDateTime = "СлужебныйРаздел/ДатаВремяОтправки";
        public static readonly string PathToInDateTime = "СлужебныйРаздел/ДатаВремяПолучения";
        
        public static readonly string PathToDocflowId = "СлужебныйРаздел/ИДдокументооборота";
    }
}
