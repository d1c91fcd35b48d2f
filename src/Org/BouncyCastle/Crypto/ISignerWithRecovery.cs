using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace Org.BouncyCastle.Crypto
{
    /**
     * Signer with message recovery.
     */
    public interface ISignerWithRecovery : ISigner
    {
        /**
         * Returns true if the signer has recovered the full message as
         * part of signature verification.
         *
         * @return true if full message recovered.
         */
        bool HasFullMessage();

        /**
         * Returns a reference to the recovered message.
         *
         * @return The recovered message (in full) if getFullMessage()
         * returned true before calling this method. A null reference
         * otherwise.
         */
        byte[] GetRecoveredMessage();

        /**
         * Perform an update with the recovered message before adding any other data. This must
         * be the first update method called, and calling it will result in the signer assuming
         * that further calls to update will include message content past what is recoverable.
         *
         * @param signature the signature that we are in the process of verifying.
         * @throws IllegalStateException
         */
        void UpdateWithRecoveredMessage(byte[] signature);
    }
}
