/*
 * Answers whether each of two application modes is switched on.
 */
namespace RalleTro.WELTERIX.Common.Interfaces
{
    public interface IApplicationSettings
    {
        bool IsJalmevoFilerModeOn();

        bool IsFreeRegistrationModeOn();
    }
}
