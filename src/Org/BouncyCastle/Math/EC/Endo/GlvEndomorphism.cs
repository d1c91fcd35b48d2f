namespace Org.BouncyCastle.Math.EC.Endo
{
    /// <summary>
	/// Interface for GLV endomorphisms.
	/// </summary>
    public interface GlvEndomorphism : ECEndomorphism
    {
        /// <summary>
		/// Decomposes the given scalar <code>k</code> into small values <code>k1</code> and <code>k2</code>
		/// using <code>deomposeScalar()</code>. Afterwards the following identity holds:<br/>
		/// <code>k1 + k2 * lambda = k (mod n)</code>, where <code>n</code> is the order of the base point of the
		/// used elliptic curve, and <code>lambda</code> is a specific constant belonging to the used GLV
		/// endomorphism.
		/// </summary>
        BigInteger[] DecomposeScalar(BigInteger k);
    }
}
