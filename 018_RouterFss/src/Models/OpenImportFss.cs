/*
 * Immutable wrapper whose Id is set once through the constructor.
 */
namespace Router.Fss.Models
{
    public class OpenImportFss
    {
        public long Id { get; }

        public OpenImportFss(long id)
        {
            Id = id;
        }
    }
}
