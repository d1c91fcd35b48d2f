using System.IO;

using Org.BouncyCastle.Asn1.X509;

namespace Org.BouncyCastle.Crypto.Tls
{
    /// <summary>Base interface for processing TLS authentication credentials.</summary>
    public interface TlsAuthentication
    {
        /// <summary>This method is called when a certificate message is received from the server.</summary>
        /// <param name="serverCertificate">The server certificate received.</param>
        /// <exception cref="IOException">If this was not an acceptable certificate.</exception>
        void NotifyServerCertificate(Certificate serverCertificate);

        /// <summary>Return client credentials in response to server's certificate request.</summary>
        /// <param name="context">the <see cref="TlsContext"/> of the current connection.</param>
        /// <param name="certificateRequest">the <see cref="CertificateRequest"/> details from the server. The entries
        /// cast to X509Name will have been read in in binary format. If you want them in string format please use
        /// the <see cref="CertificateRequest.GetCertificateAuthorities"/> method.</param>
        /// <returns>a <see cref="TlsCredentials"/> object or null for no client authentication</returns>
        /// <exception cref="IOException"/>
        TlsCredentials GetClientCredentials(TlsContext context, CertificateRequest certificateRequest);
    }
}
