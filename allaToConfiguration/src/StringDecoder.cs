/*
 * Turns Base64 text into a string by reading its bytes as UTF-16 little-endian; invalid Base64
 * throws FormatException.
 */
using System;
using System.Text;

namespace allaToConfiguration
{
    internal static class StringDecoder
    {
        internal static string DecodeBase64Unicode(string p)
        {
            byte[] bytes = Convert.FromBase64String(p);
            string @string = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
            return @string;
        }
    }
}
