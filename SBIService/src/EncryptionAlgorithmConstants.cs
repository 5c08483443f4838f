/*
 * Assigns the numbers one to three to the symmetric ciphers DES, TripleDes and RC2.
 */
namespace SBIService
{
    internal enum EncryptionAlgorithmConstants
    {
        DES = 1,
        TripleDes = 2,
        RC2 = 3
    }
}
