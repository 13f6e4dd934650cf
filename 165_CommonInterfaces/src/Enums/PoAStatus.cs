namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Статус доверенности. The order matters: a power of attorney whose status is ordered at or
    /// below OnSendError may still be deleted.
    /// </summary>
    public enum PoAStatus
    {
        Created,
        DocCheckSuccess,
        WaitDocuments,
        WAIT_REP_SIGN,
        WAIT_PROVIDER_SIGN,
        ReadyToSend,
        ErrorOnProcessing,
        ErrorOnSend,
        OnSendError,
        Sent,
        TakenFromBox,
        ConfirmedInFfms,
        Rejected,
        WarningAnnulled,
        Annuled,

        // Other names of the same statuses: a new PoA to be edited in the online service (create, createBasedOn, the
        // import), one that waits for the principal's local signature (the import, sign), one signed and waiting to
        // be sent (the import, sign, send), a schema check error (the import, extendedInfo), a send error (send) and
        // a sent one (send, changeStatus).
        NewDoc = Created,
        UploadServiceGeneratedDocument = Created,
        DocNotifyReceiveWaitSign = WAIT_PROVIDER_SIGN,
        DocSignsAdded = ReadyToSend,
        DocCheckError = ErrorOnProcessing,
        Error = OnSendError,
        SentToBox = Sent
    }
}
