using System;

namespace Org.BouncyCastle.Math.Field
{
    /// <summary>An interface for finite fields.</summary>
    public interface IFiniteField
    {
        BigInteger Characteristic { get; }
        /// <summary>
        /// Characteristic is the prime p. Dimension counts the field as a vector space over GF(p),
        /// so GF(2^8) gives 2 and 8.
        /// </summary>
        int Dimension { get; }
    }
}
