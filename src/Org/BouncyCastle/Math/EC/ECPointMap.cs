namespace Org.BouncyCastle.Math.EC
{
    /// <summary>A homomorphism from the group H onto the group K.</summary>
    public interface ECPointMap
    {
        /// <summary>
        /// Implementations must preserve point addition, or the map is not a homomorphism.
        /// </summary>
        ECPoint Map(ECPoint p);
    }
}
