/*
 * Exposes two IMk instances, one as Online and one as Desktop.
 */
namespace MK.Interface
{
    public interface IMkAdapter
    {
        IMk Online { get; }
        IMk Desktop { get; }
    }
}
