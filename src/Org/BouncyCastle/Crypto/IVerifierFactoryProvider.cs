using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Utilities;

namespace Org.BouncyCastle.Crypto
{
    /**
	* Base interface for providers of IVerifierFactory objects.
	*/
    public interface IVerifierFactoryProvider
    {
        /**
		* Return an IVerifierFactory which uses a specified algorithm and verification key/parameters.
		*
		* @param algorithmDetails details of the signature algorithm to use in verification.
		* @return an appropriate IVerifierFactory
		*/
        IVerifierFactory CreateVerifierFactory(object algorithmDetails);
    }
}
