/*
 * A finite field built over a subfield, with an extension degree.
 */
namespace Org.BouncyCastle.Math.Field
{
    public interface IExtensionField
        : IFiniteField
    {
        IFiniteField Subfield { get; }

        int Degree { get; }
    }
}
