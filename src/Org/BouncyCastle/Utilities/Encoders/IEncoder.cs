/*
 * Converts between raw bytes and an encoded form, writing to a stream; byte ranges use an offset
 * and a length, and DecodeString takes text.
 */
using System.IO;

namespace Org.BouncyCastle.Utilities.Encoders
{
    public interface IEncoder {
        int Encode(byte[] data, int off, int length, Stream outStream);

        int Decode(byte[] data, int off, int length, Stream outStream);

        int DecodeString(string data, Stream outStream);
    }
}
