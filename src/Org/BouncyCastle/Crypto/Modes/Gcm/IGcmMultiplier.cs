namespace Org.BouncyCastle.Crypto.Modes.Gcm
{
    /// <summary>Interface for multiplication in GF(2^128).</summary>
    public interface IGcmMultiplier
    {
        void Init(byte[] H);
        /// <summary>
        /// The result is written back into x in place. The value of H comes from Init.
        /// </summary>
        void MultiplyH(byte[] x);
    }
}
