/*
 * Kinds of statistics that collectors and results can be tagged with.
 */
namespace StatService.Net.Interfaces.Enums
{
    public enum StatCollectableType
    {
        OnlineMkProxy,
    }
}
