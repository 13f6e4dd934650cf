namespace Db.Interfaces.Interfaces.Dover.Repo
{
    /// <summary>
    /// Источник записи физического лица (NaturalPerson.Employee)
    /// </summary>
    public static class PersonFrom
    {
        /// <summary>
        /// Сотрудник из больничных листов ФСС
        /// </summary>
        public const short FssService = 1;

        /// <summary>
        /// Застрахованное лицо из сервиса ОМС
        /// </summary>
        public const short OmsService = 2;
    }
}
