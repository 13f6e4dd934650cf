/*
 * Database kinds with explicit values; ElectronPoa, zero, is the default.
 */
namespace PoA.Common.BaseTypes.Enums
{
    public enum TypeOfDb
    {
        ElectronPoa = 0,
        ProxyProxy = 1
    }
}
