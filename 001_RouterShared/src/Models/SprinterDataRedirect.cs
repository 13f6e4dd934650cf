/*
 * Holds a get-only Id and BoxName; the parameterless constructor leaves both null, and neither can
 * change after construction.
 */
namespace Router.Shared.Models
{
    public class SprinterDataRedirect
    {
        public string Id { get; }
        public string BoxName { get; }

        public SprinterDataRedirect()
        {
        }

        public SprinterDataRedirect(string id, string boxName)
        {
            Id = id;
            BoxName = boxName;
        }
    }
}
