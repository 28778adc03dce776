/*
 * Turns a resource stream into raw bytes. The first byte holds flags and the rest is the body.
 * Depending on the flag bits, the body is DES-decrypted and then Deflate-decompressed. Decryption
 * runs first, so a body with both flags must have been compressed before it was encrypted.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;

namespace TalveTo.Runtime
{
    internal class ResourceDecoder
    {
        private const byte FLAG_ENCRYPT = 1;
        private const byte FLAG_COMPRESS = 2;

        internal static byte[] Decode(Stream stream)
        {
            int flags = (byte)stream.ReadByte();
            // The buffer is sized from stream.Length, so the stream must support Length and sit
            // just after the flag byte. A single Read call is expected to fill the buffer.
            byte[] buffer = new byte[stream.Length - 1];

            // Read it from the stream
            stream.Read(buffer, 0, buffer.Length);

            if ((flags & FLAG_ENCRYPT) != 0)
            {
                DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
                byte[] key = new byte[8];
                // The first 16 body bytes are the 8-byte key followed by the 8-byte IV. Only the
                // bytes after them are decrypted.
                Array.Copy(buffer, 0, key, 0, 8);
                cryptic.Key = key;

                byte[] initial_vector = new byte[8];
                Array.Copy(buffer, 8, initial_vector, 0, 8);

                bool useDefault = true;
                foreach (byte val in initial_vector)
                {
                    if (val != 0)
                    {
                        useDefault = false;
                        break;
                    }
                }

                // When all eight IV bytes are zero, the executing assembly's public key token is
                // used as the IV instead.
                if (useDefault)
                    initial_vector = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
                cryptic.IV = initial_vector;
                buffer = cryptic.CreateDecryptor().TransformFinalBlock(buffer, 16, buffer.Length - 16);
            }

            if ((flags & FLAG_COMPRESS) != 0)
            {
                // If decompression throws, the catch keeps the body as it was after decryption (or
                // as read) and returns it.
                try
                {
                    // Decompress the data, if compressed
                    Stream compStream = new MemoryStream(buffer);
                    DeflateStream decompress = new DeflateStream(compStream, CompressionMode.Decompress);
                    // Twice the compressed length is only an initial capacity; the stream grows as
                    // needed.
                    MemoryStream mem = new MemoryStream((int)compStream.Length * 2);
                    int chunkSize = 1000;
                    byte[] tempBuff = new byte[chunkSize];

                    int count;
                    while (true)
                    {
                        count = decompress.Read(tempBuff, 0, chunkSize);

                        if (count > 0)
                        {
                            mem.Write(tempBuff, 0, count);
                        }

                        // The loop ends on the first read that returns fewer than 1000 bytes,
                        // including 0.
                        if (count < chunkSize)
                            break;

                    }

                    buffer = mem.ToArray();
                }
                catch (Exception)
                {
                    // just toss back the buffer we recieved
                }
            }

            return buffer;
        }
    }
}
