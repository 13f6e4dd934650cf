/*
 * Batch source kinds. Batch.TypeOfSource returns only None or Zip.
 */
namespace OnlineMK.Models.Common.Enum
{
    public enum TypeOfSource
    {
        None = 0,
        Zip = 1,
        Http = 2
    }
}
