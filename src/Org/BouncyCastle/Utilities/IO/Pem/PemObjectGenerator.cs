/*
 * One method that produces a PEM object.
 */
namespace Org.BouncyCastle.Utilities.IO.Pem
{
    public interface PemObjectGenerator
    {
        PemObject Generate();
    }
}
