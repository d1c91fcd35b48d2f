namespace Org.BouncyCastle.Crypto
{
    /// <summary>
    /// This is the verification counterpart of ISignatureFactory. AlgorithmDetails is untyped, so
    /// callers cast it to the implementation's type.
    /// </summary>
    public interface IVerifierFactory
    {
        /**
		* Return the algorithm details object relevant to verifiers produced from calculator.
		*
		* @return an AlgorithmDetails object.
		*/
        object AlgorithmDetails { get; }

        /**
		* Return a calculator producing an IStreamCalculator that can be used to collect data for verification.
		*
		* @return an IStreamCalculator supporting the verification of signatures.
		*/
        IStreamCalculator CreateCalculator();
    }
}
