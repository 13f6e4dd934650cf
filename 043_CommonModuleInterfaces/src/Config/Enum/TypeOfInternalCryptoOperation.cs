using System;

namespace CommonModule.Interfaces.Config.Enum
{
    /// <summary>
    /// Members up to Unknown have no explicit values, so reordering them changes their numbers; the
    /// last four are other names of earlier members. None is 0, so an unset InternalCryptoType means
    /// no crypto preparation.
    /// </summary>
    public enum TypeOfInternalCryptoOperation
    {
        /// <summary>
        /// No special prepare need
        /// </summary>
        None,

        /// <summary>
        /// Sign need. It is two step operation.
        /// First sign result, then check
        /// </summary>
        NeedCheckSign,


        /// <summary>
        /// Sign need. It is two step operation.
        /// First sign  result, then check
        /// </summary>
        NeedSign,

        /// <summary>
        /// It is three step operation.
        /// First sign  result, then check, then check
        /// </summary>
        NeedSignAndCheck,

        /// <summary>
        /// It is two step operation.
        /// First decrypt doc, then check
        /// </summary>
        NeedDecrypt,

        Encrypt,
        CheckHash,
        SimpleOperation,
        CreateEnvelope,
        Unknown,

        NoInternalCrypto = None,
        CheckSign = NeedCheckSign,
        SingDoc = NeedSign,
        SingDocAndCheckSign = NeedSignAndCheck
    }
}
