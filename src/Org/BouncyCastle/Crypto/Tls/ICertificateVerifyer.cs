using System;

using Org.BouncyCastle.Asn1.X509;

namespace Org.BouncyCastle.Crypto.Tls
{
    /// <summary>
    /// An interface for certificate verification by the client.
    /// </summary>
    public interface ICertificateVerifyer
    {
        /// <summary>
        /// Reports if a particular certificate chain is trusted. 
        /// </summary>
        /// <param name="certs">Defining the certificate chain to be verified.</param>
        /// <returns><c>true</c> if the certificate chain is trusted.</returns>
        bool IsValid(Uri targetUri, X509CertificateStructure[] certs);
    }
}
