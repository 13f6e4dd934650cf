/*
 * Unread count per group. GroupId is nullable, so a row with no group fits.
 */
namespace Db.Interfaces.MainDb.Repo.Models
{
    public class UnReadCountByGroup
    {
        public int? GroupId { get; set; }
        public int UnreadCount { get; set; }
    }
}
