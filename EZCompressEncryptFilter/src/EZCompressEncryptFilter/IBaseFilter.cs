/*
 * Declares what a filter exposes: switches and names choosing compression and encryption, the
 * factories behind them, an encryption key and minimum compression length, error and info events
 * with matching methods, and saving an unhandled SOAP envelope to disk along with its source and
 * exception.
 */
using System;
using EZCompressEncryptCommon;
using Microsoft.Web.Services2;

namespace EZCompressEncryptFilter
{
    public interface IBaseFilter
    {
        event LogError OnError;
        event LogInfo OnInfo;

        Boolean CompressionEnabled { get; set; }
        String Compressor { get; set; }
        CompressorFactory CompressorFactory { get; }
        String Cryptographer { get; set; }
        CryptographerFactory CryptographerFactory { get; }
        Boolean EncryptionEnabled { get; set; }
        String EncryptionKey { get; set; }
        int MinimumCompressionLength { get; set; }
        Boolean SaveUnhandledMessageToDiskEnabled { get; set; }

        void Error(String message, Exception exception);
        void Error(Exception ex);
        void Info(String message);
        void SaveUnhandledMessageToDisk(SoapEnvelope envelope, String source, Exception exception);
    }
}
