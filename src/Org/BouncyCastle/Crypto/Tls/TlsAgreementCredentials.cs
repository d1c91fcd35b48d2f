namespace Org.BouncyCastle.Crypto.Tls
{
    /// <summary>
    /// This extends the marker TlsCredentials, so Certificate must hold the public key that matches
    /// the private key used for agreement.
    /// </summary>
    public interface TlsAgreementCredentials
        :   TlsCredentials
    {
        /**
         * Following RFC 2246 the agreement should be calculated using the
         * raw X9.42 DH, X9.62 ECDH, or GOST 34.10-2001 agreement algorithm,
         * the output of which should by used directly as the pre-master
         * secret.
         */
        byte[] GenerateAgreement(AsymmetricKeyParameter peerPublicKey);
    }
}
