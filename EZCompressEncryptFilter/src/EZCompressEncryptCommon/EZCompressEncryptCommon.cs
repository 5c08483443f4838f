using System;

namespace EZCompressEncryptCommon
{
    /// <summary>Handler of a filter's OnError event: the message and the exception behind it.</summary>
    public delegate void LogError(String message, Exception exception);

    /// <summary>Handler of a filter's OnInfo event.</summary>
    public delegate void LogInfo(String message);

    /// <summary>The factory of the compressors that a filter's Compressor setting names.</summary>
    public class CompressorFactory
    {
    }

    /// <summary>The factory of the cryptographers that a filter's Cryptographer setting names.</summary>
    public class CryptographerFactory
    {
    }
}
