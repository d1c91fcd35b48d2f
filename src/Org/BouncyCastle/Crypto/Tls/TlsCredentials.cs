namespace Org.BouncyCastle.Crypto.Tls
{
    /// <summary>Base interface for TLS authentication credentials.</summary>
    /// <remarks>This is a 'marker' interface, implemented by <see cref="TlsEncryptionCredentials"/>,
    /// <see cref="TlsSignerCredentials"/>, and <see cref="TlsAgreementCredentials"/></remarks>
    public interface TlsCredentials
    {
        /// <returns>the certificate containing the public key corresponding to the private key.</returns>
        Certificate Certificate { get; }
    }
}
