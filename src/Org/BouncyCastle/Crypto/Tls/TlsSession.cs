namespace Org.BouncyCastle.Crypto.Tls
{
    /// <summary>
    /// After Invalidate, the session can no longer be resumed, so IsResumable is expected to report
    /// false.
    /// </summary>
    public interface TlsSession
    {
        /// <summary>Returns a <c>SessionParameters</c> object with specification of the session</summary>
        SessionParameters ExportSessionParameters();

        /// <returns>session identifier</returns>
        byte[] SessionID { get; }

        /// <summary>Invalidates a session so that it can no longer be resumed.</summary>
        void Invalidate();

        /// <returns>True if this session can be resumed later</returns>
        bool IsResumable { get; }
    }
}
