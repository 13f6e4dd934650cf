namespace Db.Interfaces.Entities.DoverDb
{
    /// <summary>
    /// Every field is a string, DateIssue included, so no date is parsed or checked here.
    /// </summary>
    public class IdentityDoc
    {
        //fl/код вида документа
        public string Id { get; set; }

        //fl/Наименование
        public string TypeDoc { get; set; }

        //fl/Серия номер
        public string SerialNumber { get; set; }

        //fl/датаВыдачи
        public string DateIssue { get; set; }

        //fl/КодПодразделения
        //FL/ВыдавшийОрган
        public string AgencyIssue { get; set; }

        // fl code of agency
        public string AgencyId { get; set; }
    }
}
