/*
 * Severity mode with Blocked as -1, Warning as 0 and Error as 1.
 */
namespace RenbeTor
{
    public enum Mode
    {
        Blocked = -1,
        Warning, 
        Error
    }
}
