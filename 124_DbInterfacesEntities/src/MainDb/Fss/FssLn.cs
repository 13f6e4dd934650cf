/*
 * Ln entry for a box, with Rns, number, SNILS and full name. Its open and close dates are kept as
 * unparsed strings.
 */
namespace Db.Interfaces.Entities.MainDb.Fss
{
    public class FssLn
    {
        public string MId { get; set; }

        public string DocFlowId { get; set; }

        public string BoxName { get; set; }

        public string Rns { get; set; }

        public string Num { get; set; }

        public string Snils { get; set; }

        public string Fio { get; set; }

        public string DateOpen { get; set; }

        public string DateClose { get; set; }
    }
}
