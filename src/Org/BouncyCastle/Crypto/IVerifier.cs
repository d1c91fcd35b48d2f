namespace Org.BouncyCastle.Crypto
{
    /// <summary>
    /// Both overloads check against data already accumulated. The second overload uses only length
    /// bytes of source, starting at off.
    /// </summary>
    public interface IVerifier
    {
        /**
		* Verify the accumulated stream data.
		*
		* @return true if the stream passes verification, false otherwise.
		*/
        bool IsVerified(byte[] data);

        /**
		* Verify the given byte[] against the accumulated stream data.
		*
		* @param source the expected data.
		* @param off the offset into the array of the expected data.
		* @param length the length of the expected data, in bytes, at offset.
		* @return true if the stream passes verification, false otherwise.
		*/
        bool IsVerified(byte[] source, int off, int length);
    }
}
