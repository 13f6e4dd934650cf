using CommonModule.Interfaces.Input.SignSoapData;
using System.Collections.Generic;

namespace CommonModule.Interfaces.Input
{
    /// <summary>
    /// DataAboutActor is a mutable dictionary, so anyone holding it can change its contents.
    /// </summary>
    public interface ICryptoData
    {
        /// <summary>
        /// Container with info about actors to crypt
        /// </summary>
        Dictionary<string, string> DataAboutActor { get; }

        /// <summary>
        /// Info about soap
        /// </summary>
        ISignSoapData DataForSignSoap { get; set; }

        /// <summary>
        /// Several thumbprints can be used for encryption, but only one for decryption.
        /// </summary>
        IEnumerable<string> ThumbForEncr { get;  }
        string ThumbForDecr { get;  }

    }
}
