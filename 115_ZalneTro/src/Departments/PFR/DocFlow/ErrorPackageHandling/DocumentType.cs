namespace ZalneTro.Departments.PFR.DocFlow.ErrorPackageHandling
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.TypeIds;

    /// <summary>
    /// Типы документов документооборота PFR.
    /// </summary>
    public sealed class DocumentType : Abstract.DocumentType
    {
        /// <summary>
        /// Описание ошибки.
        /// </summary>
        public static readonly DocumentType ErrorDescription = new("описаниеОшибки", 1) { IsAlwaysError = true, UserReadableDescription = "Описание ошибки" };

        /// <summary>
        /// Описание ошибочного пакета.
        /// </summary>
        public static readonly DocumentType ErrorPackageDescription = new("описаниеОшибочногоПакета", 2) { UserReadableDescription = "Описание ошибочного пакета" };

        /// <inheritdoc/>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.ErrorPackageHandling, code))
        { }

    }
}
