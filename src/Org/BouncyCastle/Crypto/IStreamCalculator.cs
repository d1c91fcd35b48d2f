using System.IO;

namespace Org.BouncyCastle.Crypto
{
    /// <summary>
    /// GetResult covers only data already written to Stream. Its result type depends on the
    /// calculator.
    /// </summary>
    public interface IStreamCalculator
    {
        /**
		* Return a Stream object that results in the processing of all data
		* written to it being incorporated in the result produced from GetResult().
		*/
        Stream Stream{ get; }

        /**
		* Return a result of the Stream calculation.
		*
		* @return an calculator specific result object.
		*/
        object GetResult();
    }
}
