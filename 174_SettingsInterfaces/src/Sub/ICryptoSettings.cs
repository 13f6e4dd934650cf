/*
 * Crypto settings: whether certificate chains and CRLs are checked.
 */
namespace Settings.Interfaces.Sub
{
    public interface ICryptoSettings
    {
        bool CheckChain { get; }

        bool CheckCrl { get; }
    }
}
