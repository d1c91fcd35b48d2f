using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace Org.BouncyCastle.Crypto.Signers
{
    /// <summary>Interface define calculators of <c>K</c> values for DSA/ECDSA.</summary>
    public interface IDsaKCalculator
    {
        /// <summary>Return <c>true</c> if this calculator is deterministic, <c>false</c> otherwise.</summary>
        bool IsDeterministic { get; }

        /// <summary>Non-deterministic initialiser.</summary>
        /// <param name="n">The order of the DSA group.</param>
        /// <param name="random">The source of randomness to use.</param>
        void Init(BigInteger n, SecureRandom random);

        /// <summary>Deterministic initialiser.</summary>
        /// <param name="n">The order of the DSA group.</param>
        /// <param name="d">The DSA private value.</param>
        /// <param name="message">The message being signed.</param>
        void Init(BigInteger n, BigInteger d, byte[] message);

        /// <summary>
        /// The Init overload to call depends on IsDeterministic. A deterministic calculator derives
        /// k from n, d and the message, so the same inputs produce the same sequence of k values.
        /// </summary>
        BigInteger NextK();
    }
}
