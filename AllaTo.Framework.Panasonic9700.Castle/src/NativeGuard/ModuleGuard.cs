/*
 * Turns a Base64 string into text, reading the decoded bytes as UTF-16 little-endian.
 */
namespace NativeGuard
{
    using System;
    using System.Text;

    internal class ModuleGuard
    {
        internal static string DecodeBase64Unicode(string v)
        {
            byte[] buffer = Convert.FromBase64String(v);
            string s = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
            return s;
        }
    }
}
