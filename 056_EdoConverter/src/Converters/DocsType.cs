namespace EdoConverter.Converters
{
    /// <summary>
    /// Document types of the e-mails of the old statistics table (Emails.DocType) that the Cyrovel
    /// converter treats as main documents. The codes follow the statistics report document types
    /// where those name the same document (receipt notice 3, operator confirmation 4).
    /// </summary>
    public enum DocsType
    {
        PrimaryReport = 1,
        CorrectionReport = 2,
        NoticeReceipt = 3,
        ReceiptOperatorNotification = 4,
        DeliveryReceipt = 5
    }
}
