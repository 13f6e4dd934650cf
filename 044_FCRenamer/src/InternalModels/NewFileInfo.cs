/*
 * Pairs an IsFizik flag with a ModifiedFile that is created up front, so it starts non-null.
 */
using FCRenamer.Abstractions;

namespace FCRenamer.InternalModels
{
    internal class NewFileInfo
    {
        public bool IsFizik { get; set; }
        public Abstractions.ModifiedFile ModifyFileInfo { get; set; } = new Abstractions.ModifiedFile();
    }
}
