/*
 * Validates a string; ValueContainer treats any non-null result as an error message.
 */
namespace RenbeTor
{
    public interface IValueValidator
    {
        string Validate(string value);
    }
}
