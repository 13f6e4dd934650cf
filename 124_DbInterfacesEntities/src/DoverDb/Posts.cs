/*
 * Entity holding only a string key, Id, and no other data.
 */
namespace Db.Interfaces.Entities.DoverDb
{
    public class Posts
    {
        public string Id { get; set; }
    }
}
