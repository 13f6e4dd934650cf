/*
 * Returns a state's underlying short, so Error and Invalid both give -1.
 */
namespace EdoConverter.Models
{
    public static class ConvertedStateExtensions
    {
        public static short Value(this ConvertedState state) => (short) state;
    }
}
