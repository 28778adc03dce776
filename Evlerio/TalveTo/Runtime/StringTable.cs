/*
 * Decodes one manifest resource once and returns strings from it by byte offset. The resource is
 * named by the assembly name written twice. Each entry is a length prefix followed by that many
 * UTF-8 bytes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace TalveTo.Runtime
{
    internal class StringTable
    {
        internal static readonly byte[] _data;	// Encoded string table

        static StringTable()
        {
            if (_data == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream stream = assembly.GetManifestResourceStream(string.Concat(assembly.GetName().Name, assembly.GetName().Name));
                _data = ResourceDecoder.Decode(stream);
            }
        }

        internal static string Get(int offset)
        {
            int _len = 0;
            // The top bits of the first byte set the prefix width. A clear high bit means a
            // one-byte length up to 127. Bits 10 mean 14 bits over two bytes; for example, bytes
            // 0x81 0x05 give (1<<8)|5 = 261. Bits 11 mean 30 bits over four bytes.
            if ((_data[offset] & 128) == 0)
            {
                _len = _data[offset];
                offset = offset + 1;
            }
            else if ((_data[offset] & 64) == 0)
            {
                _len = (((_data[offset] & ~128) << 8) | _data[offset + 1]);
                offset += 2;
            }
            else
            {
                _len = (((_data[offset] & ~192) << 24) | (_data[offset + 1] << 16) | (_data[offset + 2] << 8) | _data[offset + 3]);
                offset += 4;
            }

            if (_len < 1)
                return string.Empty;

            String s = Encoding.UTF8.GetString(_data, offset, _len);
            // Interning makes repeated lookups of equal text return the same instance.
            return string.Intern(s);
        }
    }
}
