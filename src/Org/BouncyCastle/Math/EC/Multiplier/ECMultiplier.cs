namespace Org.BouncyCastle.Math.EC.Multiplier
{
    /// <summary>
    /// Interface for classes encapsulating a point multiplication algorithm for
    /// Points on an <c>ECCurve</c>.
    /// </summary>
    public interface ECMultiplier
    {
        /// <summary>Multiplies the <c>ECPoint p</c> by <c>k</c>, i.e. <c>p</c> is added <c>k</c> times to itself.</summary>
        /// <param name="p">The <c>ECPoint</c> to be multiplied.</param>
        /// <param name="k">The factor by which <c>p</c> is multiplied.</param>
        /// <returns>Product of <c>k</c> with <c>p</c>.</returns>
        ECPoint Multiply(ECPoint p, BigInteger k);
    }
}
