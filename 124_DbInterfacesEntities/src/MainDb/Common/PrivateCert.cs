/*
 * Links a box and an integer SettingsType to a certificate thumbprint.
 */
namespace Db.Interfaces.Entities.MainDb.Common
{
    public class PrivateCert
    {
        public string BoxName { get; set; }

        public int SettingsType { get; set; }

        public string CertThumb { get; set; }
    }
}
