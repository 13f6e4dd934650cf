/*
 * Names and versions the product; CommonDesc goes into the Social Fund extra values.
 */
namespace Config.Interfaces.Parts
{
    public interface IProductInfo
    {
        string InitiatorName { get; }

        string InitiatorVersion { get; }

        string CommonDesc { get; }
    }
}
