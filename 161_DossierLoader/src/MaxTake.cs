/*
 * Holds a maximum row count as a string, in MaxRows.
 */
namespace DossierLoader
{
    internal class MaxTake
    {
        public string MaxRows { get; set; }
    }
}
