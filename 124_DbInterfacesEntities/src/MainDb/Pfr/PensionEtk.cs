/*
 * Holds an integer Registered value for each box and RegNo.
 */
namespace Db.Interfaces.Entities.MainDb.Pfr
{
    public class PensionEtk
    {
        public string BoxName { get; set; }

        public string RegNo { get; set; }

        public int Registered { get; set; }
    }
}
