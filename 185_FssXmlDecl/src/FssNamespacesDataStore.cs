namespace FssXmlDecl
{
    /// <summary>
    /// Пространства имён сообщений СЭДО ФСС.
    /// </summary>
    public static class FssNamespacesDataStore
    {
        /// <summary>
        /// Типы СЭДО (префикс v01).
        /// </summary>
        public const string SedoTypes = "http://www.fss.ru/integration/types/sedo/v01";

        /// <summary>
        /// Сообщения АРМ СЭДО (префикс fss).
        /// </summary>
        public const string SedoArmTypes = "http://www.fss.ru/integration/types/sedo/arm/v01";
    }
}
