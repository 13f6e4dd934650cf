/*
 * Decrypts data from one stream into another, and can optionally be given a list of certificates
 * to decrypt with.
 */
using System.Collections.Generic;
using System.IO;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Abstractions.Strategy.Decrypt
{
	public interface IDecrypt
	{
		void Decrypt(Stream encryptedStream, Stream decryptedStream, IList<X509Certificate2Tx>? decryptCerts = null);
	}
}
