/*
 * Query result model that pairs a DocFlow id with its CountOf value.
 */
namespace Db.Interfaces.MainDb.Repo.Models
{
    public class CommentInDocFlow
    {
        public long DocFlow { get; set; }
        public int CountOf { get; set; }
    }
}
