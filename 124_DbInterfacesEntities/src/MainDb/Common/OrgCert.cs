/*
 * Maps a box and a destination to a certificate thumbprint.
 */
namespace Db.Interfaces.Entities.MainDb.Common
{
    public class OrgCert
    {
        public string Destination { get; set; }

        public string Thumb { get; set; }

        public string BoxName { get; set; }
    }
}
