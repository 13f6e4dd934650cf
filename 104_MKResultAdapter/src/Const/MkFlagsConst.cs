/*
 * Names the string keys that identify entries inside the result dictionaries, plus the name of the
 * main dictionary itself. MkResultDtoDictionaryExtension compares these strings with
 * case-sensitive equality against dictionary names and entry keys. A value here must therefore
 * match the producer's spelling exactly, including letter case as in fc_lastName or
 * fc_dateDeadline.
 */
using System.Diagnostics.CodeAnalysis;

namespace MK.ResultAdapter.Const
{
    /// <summary>
    /// Every member is static. Most are expression-bodied properties that return their literal on
    /// each read, while a few are public static fields set once when the class is first
    /// initialized.
    /// </summary>
    public class MkFlagsConst
    {
        /// <summary>
        /// GetDictionary and GetMainDictionary match this name exactly. The fallback in
        /// GetMainDocumentDictionary instead skips any dictionary named maindictionary in any
        /// letter case.
        /// </summary>
        public static string MainDictionaryName => "mainDictionary";

        /// <summary>
        /// GetMainDocumentDictionary treats a dictionary as the main document when it holds this
        /// key with a value of exactly 1 or true; a value of True does not count.
        /// </summary>
        public static string IsMainDoc => "fc_is_main_doc";

        public static string Inn => "fc_inn";

        public static string Kpp => "fc_kpp";

        public static string Knd => "fc_knd";

        public static string FormatVersion => "fc_format_version";

        public static string RpnGroup => "fc_rpn_group";

        /// <summary>
        /// Shares its value with FcNoCodeFinal, so reading either name reaches the same entries.
        /// </summary>
        public static string RpnCode => "fc_no_code_final";

        public static string OrgName => "fc_org_name";

        public static string ReportingYear => "fc_report_year";

        public static string ReportName => "fc_form_name";

        public static string ReportPeriod => "fc_period";

        public static string State => "fc_state";

        public static string UuidAttach => "fc_uuid_attach";

        /// <summary>
        /// Unlike most keys here, this one has no fc_ prefix, and neither do ref_mid and
        /// ref_pfr_rns.
        /// </summary>
        public static string Error => "error";

        public static string AttachRpn => "fc_rpn_attachments_prop";

        public static string AttachmentsName => "fc_attach_name";

        public static string DepartmentCode => "fc_department_code";

        public static string DoccircType => "fc_doccirctype";

        public static string DocType => "fc_doctype";

        public static string TransType => "fc_transaction_type";

        public static string Okpo => "fc_okpo";

        public static string RepresentativeOkpo => "fc_okpo_repres";
        
        public static string Togs => "fc_togs";

        public static string FnsToCyrovel => "fc_fns_to_cyrovel";
        
        public static string CyrovelReportCode => "fc_rst_code";

        public static string Okud => "fc_okud";

        public static string FcFssUpolnCode => "fc_fss_upoln_kod";

        public static string FcFssUpolnDoc => "fc_fss_upoln_doc";

        /// <summary>
        /// This member and the next three are fields, not properties, so code that reflects over
        /// properties alone will not see them.
        /// </summary>
        public static string FcActorInsurerLn ="fc_id_actor_insurer_ln";

        public static string FcActorChiefLn = "fc_id_actor_chief_ln";

        public static string FcActorAccountantLn = "fc_id_actor_accountant_ln";

        public static string FcActorInsurer = "fc_id_actor_insurer";

        public static string FcRnsDopNum => "fc_rns_dop_num";

        public static string FcRns => "fc_rns";

        /// <summary>
        /// Same key as RpnCode.
        /// </summary>
        public static string FcNoCodeFinal => "fc_no_code_final";

        public static string FcVersProg => "fc_vers_prog";

        public static string NumLn => "fc_nom_ln";

        public static string Snils => "fc_snils";

        public static string SurnameLn => "fc_surname_ln";

        public static string NameLn => "fc_name_ln";

        public static string PatronymicLn => "fc_patronymic_ln";

        public static string DateOpenLn => "fc_date_open_ln";

        public static string DateCloseLn => "fc_date_close_ln";

        public static string LastName => "fc_lastName";

        public static string FirstName => "fc_firstName";

        public static string MiddleName => "fc_middleName";

        public static string RefMidMessage => "ref_mid";

        public static string ResiveId => "fc_resiveId";

        public static string ResponseOn => "fc_responseOn";

        public static string TransportId => "fc_transportid";

        public static string NotificationNumber => "fc_nom_izv";

        public static string BatchNumber => "fc_nom_batch";

        public static string NotificationExt => "fc_ext_izv";

        /// <summary>
        /// Another field rather than a property, as are several keys below such as
        /// RequestCheckData, PayoutStatus and TrebNumber.
        /// </summary>
        public static string NotificationChangeEln = "fc_status_ln";

        public static string NotificationStatusPayment = "fc_proactive_payment_type";

        public static string DateDeadline => "fc_dateDeadline";

        public static string RequestCheckData = "fc_benefit";

        public static string FcPeriodCumulative => "fc_period_cumulative";

        public static string FssTc317Date => "fc_fss_request_date";

        public static string FssTc319DateStart => "fc_dateStart";

        public static string InformationAboutLifeEvents = "fc_event";

        public static string ResponseRequestCheckType = "fc_fss_response_type";

        public static string FcFssTrebInfo => "fc_fss_treb_info";

        public static string FcFssAnswerInfo => "fc_fss_answer_info";

        /// <summary>
        /// FssTrebResultDescription at the end of the class holds the same key, so both names refer
        /// to one entry.
        /// </summary>
        public static string FcFssResultInfo => "fc_fss_result_info";

        public static string EfsReportDescription => "fc_efs_doc_desctiption";

        public static string PayoutStatus = "fc_paymentState";

        public static string ResultStatus = "fc_status";

        public static string RefPfrRns => "ref_pfr_rns";

        public static string ChiefName => "fc_chief_name";

        public static string ChiefSurname => "fc_chief_surname";

        public static string ChiefPatronymic => "fc_chief_patronymic";

        public static string RepresenterSurname => "fc_representer_surname";

        public static string RepresenterName => "fc_representer_name";

        public static string RepresenterPatronymic => "fc_representer_patronymic";

        public static string TrebNumber = "fc_fss_treb_number";

        public static string IdMessage = "fc_idMessage";

        public static string Gender => "fc_gender";

        public static string FcFssTrebDocCount = "fc_fss_treb_doc_count";

        /// <summary>
        /// Duplicates the key of FcFssResultInfo. Being a field, its value is fixed at type
        /// initialization rather than read on each access.
        /// </summary>
        public static string FssTrebResultDescription = "fc_fss_result_info";
    }
}
