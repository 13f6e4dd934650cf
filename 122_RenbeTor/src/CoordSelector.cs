/*
 * Axis selector for a coordinate range: row, column, or one of three specific dimensions.
 */
namespace RenbeTor
{
    public enum CoordSelector
    {
        Row,
        Column,
        Specific0,
        Specific1,
        Specific2
    }
}
