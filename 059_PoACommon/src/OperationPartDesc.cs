namespace PoA.Common
{
    /// <summary>
    /// Each value is a Russian phrase that fits the {0} slot after "При попытке" in the
    /// PoAErrorTextConst templates. The properties are expression-bodied, so every read returns the
    /// same literal and none can be reassigned.
    /// </summary>
    public static class OperationPartDesc
    {
        /// <summary>
        /// получения дополнительной информации
        /// </summary>
        public static string PoAExtendedInfoReceived => "получения дополнительной информации";

        /// <summary>
        /// получения количества доверенностей
        /// </summary>
        public static string PoACountReceived => "получения количества доверенностей";

        /// <summary>
        /// получения доверенностей
        /// </summary>
        public static string PoAReceived => "получения доверенностей";

        /// <summary>
        /// создания
        /// </summary>
        public static string PoACreate => "создания";

        /// <summary>
        /// создания на основе
        /// </summary>
        public static string PoABasedOnCreate => "создания на основе";

        /// <summary>
        /// открытия на редактирование
        /// </summary>
        public static string PoAEditorOpen => "открытия на редактирование";

        /// <summary>
        /// отправки доверенности
        /// </summary>
        public static string PoASend => "отправки доверенности";

        /// <summary>
        /// подписи доверенности
        /// </summary>
        public static string PoASign => "подписи доверенности";

        /// <summary>
        /// удаления доверенности
        /// </summary>
        public static string PoADelete => "удаления доверенности";
    }
}
