using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace EZCrypto
{
    public class TripleDesCrypto
    {
        private byte[] keyBytes;
        public byte[] IV;
        
        public TripleDesCrypto(string key)
        {
            SetKey(key);
            InitIV();
        }
        private string KeyText
        {
            get
            {
                return Encoding.UTF8.GetString(keyBytes);
            }
            set
            {
                SetKey(value);
            }
        }
        private string IVText
        {
            get
            {
                return Encoding.UTF8.GetString(IV);
            }
            set
            {
                SetIV(value);
            }
        }

        private void SetKey(string key)
        {
            // The key is always 16 bytes, two-key TripleDES; shorter UTF-8 input is zero-filled,
            // e.g. "abc" gives 3 key bytes and 13 zeros.
            keyBytes = new byte[16];
            for (int j = 0; j < 16; j++) keyBytes[j] = 0;
            // Cutting to 16 chars bounds the UTF-8 bytes to 64; Math.Min then keeps the first 16,
            // so multi-byte characters mean fewer than 16 chars reach the key. A null key throws
            // here.
            if (key.Length > 16) key = key.Substring(0, 16);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(key);
            Array.Copy(bytes, keyBytes, Math.Min(16, bytes.Length));
        }
        
        private void SetIV(string iv)
        {
            IV = new byte[16];
            for (int j = 0; j < 16; j++) IV[j] = 0;
            // The text must encode to at most 16 UTF-8 bytes, or CopyTo throws.
            Encoding.UTF8.GetBytes(iv).CopyTo(IV, 0);
        }
        
        private void InitIV()
        {
            // The IV is the bytes 0 to 15. IV is a public field, so whoever decrypts must hold the
            // same IV that encrypted.
            IV = new byte[16];
            for (int i = 0; i < 16; i++) IV[i] = (byte)i;
        }
        

        /// <summary>
        /// Encrypts the incoming stream.
        /// </summary>
        /// <param name="inStream">The stream to encrypt.</param>
        /// <returns>The encrypted stream.</returns>
        public MemoryStream Encrypt(MemoryStream inStream)
        {
            MemoryStream ms = new MemoryStream();

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            // The final true is leaveOpen, so closing the CryptoStream leaves ms open for the
            // caller; ms is returned positioned at its end.
            CryptoStream tdesencrypt = new CryptoStream(ms, tdes.CreateEncryptor(keyBytes, IV), CryptoStreamMode.Write, true);
            // ToArray copies the stream's whole content whatever its Position; for a stream built
            // on index and count it yields only those count bytes.
            tdesencrypt.Write(inStream.ToArray(),0,inStream.ToArray().Length);
            // FlushFinalBlock writes the padded last block, so the output is always a whole number
            // of 8-byte blocks, e.g. 10 input bytes become 16.
            tdesencrypt.FlushFinalBlock();
            tdesencrypt.Close();
            return ms;
        }

        /// <summary>
        /// Encrypts the data in the incoming byte array.
        /// </summary>
        /// <param name="inData">The data to encrypt.</param>
        /// <param name="index">The index from which to begin encrypting.</param>
        /// <param name="count">The count of bytes from the index to encrypt.</param>
        /// <returns>The encrypted data.</returns>
        public MemoryStream Encrypt(byte[] inData, int index, int count)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(inData, index, count);
            return Encrypt(ms);
        }

        /// <summary>
        /// Encrypts the data in the incoming byte array.
        /// </summary>
        /// <param name="inData">The data to encrypt.</param>
        /// <returns>The encrypted data.</returns>
        public MemoryStream Encrypt(byte[] inData)
        {
            MemoryStream ms = new MemoryStream(inData);
            return Encrypt(ms);

        }

        /// <summary>
        /// Encrypts the data in the incoming byte array.
        /// </summary>
        /// <param name="inData">The data to encrypt.</param>
        /// <returns>The encrypted data.</returns>
        public byte[] EncryptToByte(byte[] inData)
        {
            return Encrypt(new System.IO.MemoryStream(inData)).ToArray();
        }
        
        /// <summary>
        /// Encrypts the data in the input file and writes it to the specified file.
        /// </summary>
        /// <param name="inFilePath">The input file to read from.</param>
        /// <param name="outFilePath">The file to write the encrypted data.</param>
        public void Encrypt(string inFilePath, string outFilePath)
        {
            FileStream inRead = new FileStream(inFilePath, FileMode.Open, 
                FileAccess.Read, FileShare.ReadWrite);
            FileStream outWrite = new FileStream(outFilePath, FileMode.Create,
                FileAccess.Write, FileShare.Read);
            byte[] bytes = new byte[100]; //crypt 100 bytes at a time
            long fileLen = inRead.Length;
            long readLen = 0;
            int len;

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            CryptoStream tdesencrypt = new CryptoStream(outWrite, tdes.CreateEncryptor(keyBytes, IV), CryptoStreamMode.Write);

            // Stops once the length read at open time is consumed; the last Read may return fewer
            // than 100 bytes.
            while (readLen < fileLen)
            {
                len = inRead.Read(bytes, 0, 100);
                tdesencrypt.Write(bytes, 0, len);
                readLen += len;
            }

            // Closing the CryptoStream writes the final padded block and also closes outWrite, so
            // it must come before outWrite is closed or the file loses its last block.
            tdesencrypt.Close();
            inRead.Close();
            outWrite.Close();
        }

        /// <summary>
        /// Converts the incoming string into a byte array and encrypts it.
        /// </summary>
        /// <param name="inString">The string to encrypt.</param>
        /// <returns>The encrypted data as Base64 text.</returns>
        public string Encrypt(string inString)
        {
            // Base64 turns each 3 bytes into 4 chars, e.g. "hello" is 5 bytes, 8 cipher bytes, 12
            // chars.
            MemoryStream ms = Encrypt(System.Text.Encoding.UTF8.GetBytes(inString));
            return System.Convert.ToBase64String(ms.ToArray());

        }

        /// <summary>
        /// Decrypts the incoming stream.
        /// </summary>
        /// <param name="inStream">Stream to decrypt.</param>
        /// <returns>Decrypted stream.</returns>
        public MemoryStream Decrypt(MemoryStream inStream)
        {
            TripleDES tdes = new TripleDESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();
            CryptoStream tdesencrypt = new CryptoStream(ms, 
                tdes.CreateDecryptor(keyBytes, IV),CryptoStreamMode.Write, true);
            tdesencrypt.Write(inStream.ToArray(), 0,inStream.ToArray().Length);
            // Removes the padding; throws CryptographicException when the key, IV or data length
            // do not match what encrypted it.
            tdesencrypt.FlushFinalBlock();
            tdesencrypt.Close();
            return ms;
        }

        /// <summary>
        /// Decrypts the data contained in the byte array.
        /// </summary>
        /// <param name="inData">The data to decrypt.</param>
        /// <param name="index">The index from which to begin decrypting.</param>
        /// <param name="count">Number of bytes after index to include in decryption.</param>
        /// <returns>The decrypted data.</returns>
        public MemoryStream Decrypt(byte[] inData, int index, int count)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(inData, index, count);
            return Decrypt(ms);
        }

        /// <summary>
        /// Decrypts the data contained in the byte array.
        /// </summary>
        /// <param name="inData">The data to decrypt.</param>
        /// <returns>The decrypted data.</returns>
        public MemoryStream Decrypt(byte[] inData)
        {
            MemoryStream ms = new MemoryStream(inData);
            return Decrypt(ms);

        }

        /// <summary>
        /// Decrypts the data in the input file and writes it to the specified file.
        /// </summary>
        /// <param name="inFilePath">The input file with data to decrypt.</param>
        /// <param name="outFilePath">The file to which to write the decrypted data.</param>
        public void Decrypt(string inFilePath, string outFilePath)
        {
            FileStream inRead = new FileStream(inFilePath, FileMode.Open, 
                FileAccess.Read, FileShare.ReadWrite);
            FileStream outWrite = new FileStream(outFilePath, FileMode.Create,
                FileAccess.Write, FileShare.Read);
            byte[] bytes = new byte[100]; //crypt 100 bytes at a time
            long fileLen = inRead.Length;
            long readLen = 0;
            int len;

            TripleDES tdes = new TripleDESCryptoServiceProvider();
            CryptoStream tdesencrypt = new CryptoStream(outWrite, 
                tdes.CreateDecryptor(keyBytes, IV), CryptoStreamMode.Write);

            try
            {
                while (readLen < fileLen)
                {
                    len = inRead.Read(bytes, 0, 100);
                    tdesencrypt.Write(bytes, 0, len);
                    readLen += len;
                }

                // This can throw on bad padding; the finally block still closes both files, and
                // the output file may hold partly decrypted data.
                tdesencrypt.Close();
            }
            finally
            {
                inRead.Close();
                outWrite.Close();
            }
        }

        /// <summary>
        /// Decrypts the data and returns it as a string.
        /// </summary>
        /// <param name="inString">The Base64 text that Encrypt(string) gives.</param>
        /// <returns>The decrypted string.</returns>
        public string Decrypt(string inString)
        {
            // Throws FormatException when the input is not valid Base64.
            MemoryStream ms = Decrypt(System.Convert.FromBase64String(inString));
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Decrypts the data in the incoming byte array.
        /// </summary>
        /// <param name="inData">The data to decrypt.</param>
        /// <returns>The decrypted data.</returns>
        public byte[] DecryptToByte(byte[] inData)
        {
            return Decrypt(new System.IO.MemoryStream(inData)).ToArray();
        }
    }
}
