using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SBIService.Utilities;

namespace SBIService
{
	/// <summary>
	/// Crypto provides the ability to encrypt and decrypt text.
	/// </summary>
  internal sealed class Crypto
  {
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="Crypto"/> class.
    /// </summary>
	  public Crypto()
	  {
      
	  }
	  #endregion
    #region encryption defaults

    /// <summary>
    /// Each member equals its CipherMode value, so the cast (CipherMode)EncryptionMode gives back
    /// the matching mode.
    /// </summary>
    internal enum EncryptionModeConstants
    {
      CBC = (int) CipherMode.CBC,
      ECB = (int) CipherMode.ECB
    }
    #endregion

    #region Instance Private Variables

    /// <summary>
    /// The key and vector are static and shared by every caller and every algorithm. Changing
    /// InitialKey, InitialVector or PassPhrase affects every later call in the process, including
    /// decryption of data written earlier.
    /// </summary>
    private const string DefaultKey = "UExBQ0VIT0xERVJfS0VZX1ZBTFVFXzI0";
    private static byte[] _key = Convert.FromBase64String(DefaultKey);

    /// <summary>
    /// The vector must decode to 8 bytes, the block size of DES, RC2 and 3DES, or the providers
    /// reject it when they are built.
    /// </summary>
    private const string DefaultIv = "SVZfVkFMVUU=";
    private static byte[] _iv = Convert.FromBase64String(DefaultIv);

    /// <summary>
    /// The encryption mode.
    /// </summary>
    public static EncryptionModeConstants EncryptionMode = EncryptionModeConstants.CBC;

    /// <summary>
    /// The MD5 service provider.
    /// </summary>
    static readonly MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();

    /// <summary>
    /// The key cut to the 8 bytes that DES takes.
    /// </summary>
    private static byte[] DesKey
    {
      // DES takes exactly 8 bytes, so only the first 8 bytes of _key are used. A key shorter than
      // 8 bytes makes the DES Key setter throw.
      get { return _key.Take(8).ToArray(); }
    }

    /// <summary>
    /// The key cut to the 16 bytes at most that RC2 takes.
    /// </summary>
    private static byte[] Rc2Key
    {
      // A 16-byte MD5 key from PassPhrase passes through whole. A longer key is cut to its first
      // 16 bytes.
      get { return _key.Take(16).ToArray(); }
    }


    #endregion

    #region public properties
    /// <summary>
    /// Gets or sets the initial key.
    /// </summary>
    /// <value>The initial key.</value>
    public static string InitialKey
    {
      get { return Convert.ToBase64String(_key); }
      // Invalid base64 throws FormatException here. The length is not checked here, so a key that
      // is not 16 or 24 bytes only fails at the next 3DES call.
      set { _key = Convert.FromBase64String(value); }
    }

    /// <summary>
    /// Gets or sets the initial vector.
    /// </summary>
    /// <value>The initial vector.</value>
    public static string InitialVector
    {
      get { return Convert.ToBase64String(_iv); }
      // Invalid base64 throws FormatException here. The length is only checked when a provider
      // uses the vector.
      set { _iv = Convert.FromBase64String(value); }
    }

    /// <summary>
    /// Sets the pass phrase which is used to generate the encryption key.
    /// </summary>
    /// <value>The pass phrase.</value>
    public static string PassPhrase
    {
      set { 
        // Only the empty string restores the default key. Null goes on to MD5Hash, where
        // Encoding.ASCII.GetBytes throws ArgumentNullException.
        if (value != null && String.IsNullOrEmpty(value)) {
          _key = Convert.FromBase64String(DefaultKey);
          return;
        }

        // MD5 always yields 16 bytes. 3DES takes that as a two-key key, DES uses the first 8 and
        // RC2 uses all 16. Under ASCII encoding every non-ASCII character becomes '?', so
        // passphrases that differ only in such characters give the same key.
        _key = MD5Hash(value);
      }
    }
    #endregion

    #region public methods

    #region EncryptTextToFile methods

    /// <summary>
    /// Encrypts the data and saves the encrypted data to a file.
    /// </summary>
    /// <param name="data">
    /// The data to encrypt.
    /// </param>
    /// <param name="fileName">
    /// The name of the file where the encrypted data will be saved.
    /// </param>
    /// <remarks>
    /// This method uses 3DES encryption to encrypt the data.
    /// 
    /// This method will create the output file if it does not
    /// exist. If the output file does exist, it will be 
    /// overwritten.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static void EncryptTextToFile(string data, string fileName)
    {
      // The default algorithm must stay TripleDes to match the decrypt overloads, which also
      // default to it.
      EncryptTextToFile(data, fileName, EncryptionAlgorithmConstants.TripleDes);
    }

    /// <summary>
    /// Encrypts the data and saves the encrypted data to a file.
    /// </summary>
    /// <param name="data">
    /// The data to encrypt.
    /// </param>
    /// <param name="fileName">
    /// The name of the file where the encrypted data will be saved.
    /// </param>
    /// <param name="encryptionAlgorithm">
    /// Which encryption algorithm to use (des, rc2, or tripledes).
    /// </param>
    /// <remarks>
    /// This method uses 3DES encryption to encrypt the data.
    /// 
    /// This method will create the output file if it does not
    /// exist. If the output file does exist, it will be 
    /// overwritten.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static void EncryptTextToFile(string data, string fileName, EncryptionAlgorithmConstants encryptionAlgorithm)
    {
      try
      {
        // FileMode.Create truncates an existing file, so a failed encryption leaves it empty or
        // partly written.
        using (FileStream outFile = File.Open(fileName, FileMode.Create))
        {
          EncryptTextToStream(data, outFile, encryptionAlgorithm);
          // EncryptTextToStream already closed outFile when it disposed its CryptoStream. Closing
          // it again has no effect.
          outFile.Close();
        }
      }
      catch (CryptographicException ex)
      {
        // The exception is logged and rethrown with its stack intact. Other exception types
        // propagate without being logged.
        Utilities.Logging.Log.LogException("A cryptographic error occurred.", ex);
        throw;
      }
      catch (UnauthorizedAccessException ex)
      {
        Utilities.Logging.Log.LogException("An unauthorized access occurred encrypting text.", ex);
        throw;
      }
    }

    #endregion

    #region EncryptTextToString methods
    /// <summary>
    /// Encrypts the data and returns the encrypted data as a string.
    /// </summary>
    /// <param name="data">
    /// The data to encrypt.
    /// </param>
    /// <returns>
    /// The encrypted data.
    /// </returns>
    /// <remarks>
    /// This method uses 3DES encryption to encrypt the data.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static string EncryptTextToString(string data)
    {
      return EncryptTextToString(data, EncryptionAlgorithmConstants.TripleDes);
    }

    /// <summary>
    /// Encrypts the data and returns the encrypted data as a string.
    /// </summary>
    /// <param name="data">
    /// The data to encrypt.
    /// </param>
    /// <param name="encryptionAlgorithm">
    /// Which encryption algorithm to use (des, rc2, or tripledes).
    /// </param>
    /// <returns>
    /// The encrypted data.
    /// </returns>
    /// <remarks>
    /// This method uses 3DES encryption to encrypt the data.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static string EncryptTextToString(string data, EncryptionAlgorithmConstants encryptionAlgorithm)
    {
      // If the algorithm matches no case, the empty string is returned and nothing is encrypted.
      String encrypted = "";
      switch (encryptionAlgorithm)
      {
        case EncryptionAlgorithmConstants.DES:
          // Unlike the stream methods, the string path applies EncryptionMode. Data encrypted here
          // in ECB therefore differs from stream output for the same input.
          var des = new DESCryptoServiceProvider
                               {
                                 Key = DesKey,
                                 IV = _iv,
                                 Mode = (CipherMode) EncryptionMode
                               };
          // A null data throws ArgumentNullException. With the default PKCS7 padding, output
          // rounds up to the next 8-byte block. For example, 5 UTF-8 bytes give 8 cipher bytes and
          // 12 base64 characters, and 8 bytes give 16 cipher bytes and 24 characters.
          var byteEncodeDes = Encoding.UTF8.GetBytes(data);
          encrypted = Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(byteEncodeDes, 0, byteEncodeDes.Length));
          break;
        case EncryptionAlgorithmConstants.RC2:
          var rc2 = new RC2CryptoServiceProvider
                               {
                                 Key = Rc2Key,
                                 IV = _iv,
                                 Mode = (CipherMode) EncryptionMode
                               };
          var byteEncodeRc2 = Encoding.UTF8.GetBytes(data);
          encrypted = Convert.ToBase64String(rc2.CreateEncryptor().TransformFinalBlock(byteEncodeRc2, 0, byteEncodeRc2.Length));
          break;
        case EncryptionAlgorithmConstants.TripleDes:
          // The TripleDES Key setter throws CryptographicException unless _key is 16 or 24 bytes.
          var tripleDes = new TripleDESCryptoServiceProvider
                               {
                                 Key = _key,
                                 IV = _iv,
                                 Mode = (CipherMode) EncryptionMode
                               };
          var byteEncodeTripleDes = Encoding.UTF8.GetBytes(data);
          encrypted = Convert.ToBase64String(tripleDes.CreateEncryptor().TransformFinalBlock(byteEncodeTripleDes, 0, byteEncodeTripleDes.Length));
          break;
      }
      return encrypted;
    }
    #endregion

    #region EncryptTextToStream methods

    /// <summary>
    /// Encrypts the data and saves the encrypted data to a Stream.
    /// </summary>
    /// <param name="data">
    /// The data to encrypt.
    /// </param>
    /// <param name="outStream">
    /// The stream where the encrypted data will be saved.
    /// </param>
    /// <param name="encryptionAlgorithm">
    /// Which encryption algorithm to use (des, rc2, or tripledes).
    /// </param>
    /// <remarks>
    /// This method uses 3DES encryption to encrypt the data.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static void EncryptTextToStream(string data, Stream outStream, EncryptionAlgorithmConstants encryptionAlgorithm) 
    {
      // This stays null for an unmatched algorithm. Nothing is then written and no exception is
      // raised.
      ICryptoTransform encryptor = null;

      // This is where the actual encryption takes place - like Cryptography 101:
      switch (encryptionAlgorithm)
      {
        case EncryptionAlgorithmConstants.DES:
          // This uses the provider's default mode and padding. EncryptionMode is not consulted on
          // the stream path.
          encryptor = new DESCryptoServiceProvider().CreateEncryptor(DesKey, _iv);
          break;
        case EncryptionAlgorithmConstants.RC2:
          encryptor = new RC2CryptoServiceProvider().CreateEncryptor(Rc2Key, _iv);
          break;
        case EncryptionAlgorithmConstants.TripleDes:
          encryptor = new TripleDESCryptoServiceProvider().CreateEncryptor(_key, _iv);
          break;
      }
      if (encryptor != null) {
        //Create Crypto Stream that transforms a stream using the encryption
        using (var cryptoStream = new CryptoStream(outStream, encryptor, CryptoStreamMode.Write))
        {
          // StreamWriter's default encoding is UTF-8 without a byte order mark, the same bytes the
          // string path encrypts.
          using (var streamWriter = new StreamWriter(cryptoStream))
          {
            // Transform the bytes as requested
            streamWriter.Write(data);
            // Closing the writer flushes the CryptoStream, which writes the final padded block. It
            // also closes outStream, so the caller cannot keep writing to it after this returns.
            streamWriter.Close();
          }
        }
      }
    }
    #endregion

    #region DecryptTextFromFile methods
    /// <summary>
    /// Decrypts the data in a file and returns the decrypted
    /// data as a string.
    /// </summary>
    /// <param name="fileName">
    /// The name of the file where the encrypted data is stored.
    /// </param>
    /// <returns>
    /// The decrypted data.
    /// </returns>
    /// <remarks>
    /// This method uses 3DES decryption to decrypt the file.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static string DecryptTextFromFile(string fileName)
    {
      return DecryptTextFromFile(fileName, EncryptionAlgorithmConstants.TripleDes);
    }


    /// <summary>
    /// Decrypts the data in a file and returns the decrypted
    /// data as a string.
    /// </summary>
    /// <param name="fileName">
    /// The name of the file where the encrypted data is stored.
    /// </param>
    /// <param name="encryptionAlgorithm">
    /// Which encryption algorithm to use (des, rc2, or tripledes).
    /// </param>
    /// <returns>
    /// The decrypted data.
    /// </returns>
    /// <remarks>
    /// This method uses 3DES decryption to decrypt the file.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static string DecryptTextFromFile(string fileName, EncryptionAlgorithmConstants encryptionAlgorithm)
    {
      var strData = "";

      // FileMode.Open throws FileNotFoundException when the file is absent.
      using (var inFile = File.Open(fileName, FileMode.Open))
      {
        strData = DecryptTextFromStream(inFile, encryptionAlgorithm);
        inFile.Close();
      }

      return strData;
    }
    #endregion

    #region DecryptTextFromString methods

    /// <summary>
    /// Decrypts the data in a string and returns the decrypted data
    /// as a string.
    /// </summary>
    /// <param name="data">
    /// The string encrypted data.
    /// </param>
    /// <returns>
    /// The decrypted data.
    /// </returns>
    /// <remarks>
    /// This method uses 3DES decryption to decrypt the file.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static string DecryptTextFromString(string data)
    {
      return DecryptTextFromString(data, EncryptionAlgorithmConstants.TripleDes);
    }

    /// <summary>
    /// Decrypts the data in a string and returns the decrypted data
    /// as a string.
    /// </summary>
    /// <param name="data">
    /// The string encrypted data.
    /// </param>
    /// <param name="encryptionAlgorithm">
    /// Which encryption algorithm to use (des, rc2, or tripledes).
    /// </param>
    /// <returns>
    /// The decrypted data.
    /// </returns>
    /// <remarks>
    /// This method uses 3DES decryption to decrypt the file.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    public static string DecryptTextFromString(string data, EncryptionAlgorithmConstants encryptionAlgorithm)
    {
      var strData = "";
      // The input must be base64 ciphertext as returned by EncryptTextToString, otherwise
      // FormatException is thrown.
      byte[] lEncodedBytes = Convert.FromBase64String(data);

      using (var memoryStream = new MemoryStream(lEncodedBytes))
      {
        strData = DecryptTextFromStream(memoryStream, encryptionAlgorithm);
      }

      return strData;
    }
    #endregion

    #region Combination Encrypt/Decrypt methods
    /// <summary>
    /// Decrypts the data in a stream and returns the decrypted 
    /// data as a string.
    /// </summary>
    /// <param name="stm">
    /// The stream containing the encrypted data.
    /// </param>
    /// <param name="encryptionAlgorithm">
    /// Which encryption algorithm to use (des, rc2, or tripledes).
    /// </param>
    /// <returns>
    /// The decrypted data.
    /// </returns>
    /// <remarks>
    /// This method uses 3DES decryption to decrypt the file.
    ///
    /// The config settings determine whether ECB mode or CBC mode
    /// is used.
    ///
    /// This method is intended for classic programming stiles and
    /// does not manage exceptions that may be thrown by lower level
    /// classes.
    /// </remarks>
    private static string DecryptTextFromStream(Stream stm, EncryptionAlgorithmConstants encryptionAlgorithm)
    {
      string strData = "";
      ICryptoTransform decryptor = null;

      switch (encryptionAlgorithm)
      {
        case EncryptionAlgorithmConstants.DES:
          // Key and vector must match the ones used to encrypt. Otherwise ReadToEnd usually fails
          // with a CryptographicException about invalid padding.
          decryptor = new DESCryptoServiceProvider().CreateDecryptor(DesKey, _iv);
          break;
        case EncryptionAlgorithmConstants.RC2:
          decryptor = new RC2CryptoServiceProvider().CreateDecryptor(Rc2Key, _iv);
          break;
        case EncryptionAlgorithmConstants.TripleDes:
          // The provider's default mode is used here too, whatever EncryptionMode is set to.
          decryptor = new TripleDESCryptoServiceProvider().CreateDecryptor(_key, _iv);
          break;
      }

      //Create Crypto Stream that transforms a stream using the decryption
      using (var cryptoStream = new CryptoStream(stm, decryptor, CryptoStreamMode.Read))
      {
        //Read in the decrypted data from the cryoto stream
        using (var sr = new StreamReader(cryptoStream))
        {
          // StreamReader honours a byte order mark if present and otherwise reads UTF-8.
          strData = sr.ReadToEnd();
          // Closing the reader also closes the CryptoStream and stm. The Close below and the using
          // disposals then have no further effect.
          sr.Close();
        }
        cryptoStream.Close();
      }

      return strData;
    }

    /// <summary>
    /// Does a MD5 hash of a string value.
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The hashed value.</returns>
    private static byte[] MD5Hash(string value)
    {
      // The result is always 16 bytes, whatever the length of value.
      return (MD5.ComputeHash(Encoding.ASCII.GetBytes(value)));
    }

    #endregion

    #endregion

  }
}
