/*
 * Supplies TLS client credentials for a given connection context when the server sends a
 * certificate request.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface IClientCredentialsProvider
    {
        /// <exception cref="System.IO.IOException"/>
        TlsCredentials GetClientCredentials(TlsContext context, CertificateRequest certificateRequest);
    }
}
