namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Статус доверенности. The order matters: a power of attorney whose status is ordered at or
    /// below OnSendError may still be deleted.
    /// </summary>
    public enum PoAStatus
    {
        Created,
        NewDoc,
        DocCheckError,
        DocCheckSuccess,
        DocNotifyReceiveWaitSign,
        DocSignsAdded,
        UploadServiceGeneratedDocument,
        WaitDocuments,
        WAIT_REP_SIGN,
        WAIT_PROVIDER_SIGN,
        ReadyToSend,
        Error,
        ErrorOnProcessing,
        ErrorOnSend,
        OnSendError,
        Sent,
        SentToBox,
        TakenFromBox,
        ConfirmedInFfms,
        Rejected,
        WarningAnnulled,
        Annuled
    }
}
