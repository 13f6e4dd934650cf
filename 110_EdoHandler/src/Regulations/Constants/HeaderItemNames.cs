/*
 * Holds message header names as static properties, each returning a fixed string literal. They are
 * grouped into base mail headers, the plugin header, version and transaction code headers,
 * doc-flow identifiers and flags.
 */
namespace EdoHandler.Regulations.Constants
{
    public static class HeaderItemNames
    {
        // Базовые заголовки 
        public static string MessageId => "Message-ID";
        public static string Subject => "Subject";
        public static string To => "To";
        public static string From => "From";
        public static string FileName => "FileName";
        public static string Date => "Date";

        // скрипты генераторов 
        public static string XPluginName => "X-PluginName";
        
        // верия формата файла
        public static string XTaxVersion => "X-Tax-Version";

        // Код транзакции
        public static string XTaxCode => "X-Tax-Code";
       
        /// <summary>
        /// Property names and header text differ here: XDocFlowId returns X-Message-ID,
        /// XPfrDocFlowId returns X-PFR-Message-ID, and XFns returns FNS with no X- prefix; the
        /// internal doc-flow header is XDocFlowIdInternal.
        /// </summary>
        public static string XDocFlowId => "X-Message-ID";
        public static string XPfrDocFlowId => "X-PFR-Message-ID";
        public static string XFns => "FNS";
        public static string XCorrel => "X-Correl-ID";
        public static string XRegulationMessageId => "X-Reglament-Message-ID";
        public static string XSigned => "X-Signed";

        // Код транзакции
        public static string XTransactionId => "X-TransactionId";
        public static string XMsgType => "X-Msg-Type";
        public static string XStatMessageID => "X-Stat-Message-ID";
        public static string XFileName => "X-File-Name";
        public static string XFileType => "X-File-Type";

        // Код транзакции
        public static string XTranCode => "X-Tran-Code";

        // DocFlow Id
        public static string XDocFlowIdInternal => "X-DocFlow-Id"; 
        public static string XParentMid => "X-Parent-Mid";
        public static string XRegNum => "X-RegNum";
        
        public static string XTempFlagSocFund => "X-TempFlagSocFund";
    }
}
