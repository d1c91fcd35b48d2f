namespace Org.BouncyCastle.Crypto
{
    /// <summary>
    /// AlgorithmDetails is typed as object, so callers must cast it to the details type that the
    /// implementation actually returns.
    /// </summary>
    public interface ISignatureFactory
    {
        /**
		* Return the algorithm details object relevant to signatures produced from calculator.
		*
		* @return an AlgorithmDetails object.
		*/
        object AlgorithmDetails { get; }

        /**
		* Return a calculator producing an IStreamCalculator that can be used to collect data for signing.
		*
		* @return an IStreamCalculator supporting the production of signatures.
		*/
        IStreamCalculator CreateCalculator();
    }
}
