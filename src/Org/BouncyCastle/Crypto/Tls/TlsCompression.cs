/*
 * Wraps streams so that TLS data is compressed or decompressed as it passes through.
 */
using System.IO;

namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsCompression
    {
        Stream Compress(Stream output);

        Stream Decompress(Stream output);
    }
}
