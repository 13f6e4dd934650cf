namespace ZalneTro.Abstractions.Enums
{
    /// <summary>
    ///     Как проверять обязательные документы
    /// </summary>
    public enum CheckRequiredDocsType
    {
        /// <summary>
        ///     Должны быть все документы
        /// </summary>
        AllDocumentMatch,
        /// <summary>
        ///     Должен быть хотя бы один документ
        /// </summary>
        AnyDocumentMatch,

        All = AllDocumentMatch,
        AllExist = AllDocumentMatch,
        AllStrictlyAll = AllDocumentMatch,
        AllExceptOtherOneOf = AllDocumentMatch,
        And = AllDocumentMatch,
        AndDocuments = AllDocumentMatch,
        Any = AnyDocumentMatch,
        AnyOneOf = AnyDocumentMatch,
        One = AnyDocumentMatch,
        OneOf = AnyDocumentMatch,
        OnlyOne = AnyDocumentMatch,
        Single = AnyDocumentMatch,
        Random = AnyDocumentMatch,
        Flat = AnyDocumentMatch,
        Or = AnyDocumentMatch,
        OrDocuments = AnyDocumentMatch
    }
}
