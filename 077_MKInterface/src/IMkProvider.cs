using MK.Interface.Models.Enums;

namespace MK.Interface
{
    /// <summary>
    /// Provider must have one of the MK type (desktop or online)
    /// </summary>
    public interface IMkProvider : IMk
    {
        /// <summary>
        /// Tells which kind of checker this is, Desktop or Online.
        /// </summary>
        MkType TypeOf { get; }
    }
}
