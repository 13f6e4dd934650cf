/*
 * Rename result: the new file name and whether the content was changed.
 */
namespace FCRenamer.Abstractions
{
    public class ModifiedFile
    {      
        public string NewFileName { get; set; }
        public bool ContentModified { get; set; }       
    }
}
