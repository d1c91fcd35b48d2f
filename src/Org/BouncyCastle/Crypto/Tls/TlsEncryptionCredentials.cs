/*
 * TLS credentials that can decrypt an encrypted pre-master secret sent by the peer.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsEncryptionCredentials
        :   TlsCredentials
    {
        byte[] DecryptPreMasterSecret(byte[] encryptedPreMasterSecret);
    }
}
