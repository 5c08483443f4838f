using System;
using EZCrypto;

namespace Examples
{
    /// <summary>EZCrypto: encrypts the text given and decrypts it again.</summary>
    public static class Crypto
    {
        public static void Run(string[] args)
        {
            string text = args.Length > 0 ? args[0] : "Hello, AllaTo";
            var crypto = new TripleDesCrypto("example key");
            string cipher = crypto.Encrypt(text);
            Console.WriteLine("encrypted: " + cipher);
            Console.WriteLine("decrypted: " + crypto.Decrypt(cipher));
        }
    }
}
