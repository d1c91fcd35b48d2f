namespace Org.BouncyCastle.Math.Field
{
    public interface IPolynomial
    {
        /// <summary>
        /// The degree equals the highest exponent present. For example, x^4+x+1 has exponents 0, 1
        /// and 4 and degree 4.
        /// </summary>
        int Degree { get; }

        /// <summary>Returns an array of the exponents present in the polynomial.</summary>
        int[] GetExponentsPresent();
    }
}
