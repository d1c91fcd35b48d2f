using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace Org.BouncyCastle.Crypto
{
    /**
     * Interface describing a Digital Signature Algorithm (DSA) - such as
     * DSA/SHA-1, DSA/SHA-224, DSA/SHA-256, SHA-384, DSA/SHA-512, DSA/RIPEMD160, ECDSA/SHA-1 etc.
     */
    public interface IDsa
    {
        /**
         * Returns a string that best describes the signer.
         * e.g. "SHA-1/DSA", "SHA/DSA", "NONE/ECDSA", "MD5/ECDSA", "gost3411/GOST3410" 
         *
         * @return a string that best describes the signer.
         */
        string AlgorithmName
        {
            // The name is read-only and fixed by the implementation. GenerateSignature returns the
            // signature values in their natural order, and VerifySignature takes them back as r
            // and s, so element 0 goes to r and element 1 goes to s.
            get;
        }

        /**
         * initialise the signer for signature generation or signature
         * verification. 
         *
         * @param forSigning true if we are generating a signature, false
         * otherwise.
         * @param parameters key parameters for signature generation.
         */
        void Init(bool forSigning, ICipherParameters parameters);

        /**
         * sign the passed in message (usually the output of a message digest).
         *
         * @param message an array containing the message to be signed.
         * @return an array containing the signature in its natural order.
         */
        BigInteger[] GenerateSignature(byte[] message);

        /**
         * verify the message message against the signature values r and s.
         *
         * @param message the message that was supposed to have been signed.
         * @param r the r signature value.
         * @param s the s signature value.
         */
        bool VerifySignature(byte[] message, BigInteger r, BigInteger s);
    }
}
