namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsSignerCredentials
        :   TlsCredentials
    {
        /// <returns>a <see cref="SignatureAndHashAlgorithm"/> if TLS 1.2 signature
        /// algorithms are in use, otherwise null.</returns>
        SignatureAndHashAlgorithm SignatureAndHashAlgorithm { get; }

        /// <summary>
        /// Signs the supplied hash. The algorithm comes from SignatureAndHashAlgorithm under TLS
        /// 1.2; otherwise that property is null.
        /// </summary>
        byte[] GenerateCertificateSignature(byte[] hash);
    }
}
