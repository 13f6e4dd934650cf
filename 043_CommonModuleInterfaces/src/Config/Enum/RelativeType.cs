/*
 * Enum telling parent from child relation; Parent is 0, Child 1.
 */
namespace CommonModule.Interfaces.Config.Enum
{
    public enum RelativeType
    {
        Parent,
        Child
    }
}
