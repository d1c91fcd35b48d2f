namespace Org.BouncyCastle.Crypto.Modes.Gcm
{
    /// <summary>Interface for exponentiating and multiplying by the base <c>x</c>.</summary>
    public interface IGcmExponentiator
    {
        void Init(byte[] x);
        /// <summary>
        /// The result is written into the output array the caller supplies, not returned as a new
        /// array.
        /// </summary>
        void ExponentiateX(long pow, byte[] output);
    }
}
