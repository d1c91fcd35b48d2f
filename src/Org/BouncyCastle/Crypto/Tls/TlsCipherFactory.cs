/*
 * Builds a TLS cipher for a context, with encryption and MAC algorithms given as integer codes.
 */
using Org.BouncyCastle.Utilities;

namespace Org.BouncyCastle.Crypto.Tls
{
    /// <exception cref="IOException"></exception>
    public interface TlsCipherFactory
    {
        TlsCipher CreateCipher(TlsContext context, int encryptionAlgorithm, int macAlgorithm);
    }
}
