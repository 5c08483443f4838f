using EZCrypto;
using Xunit;

namespace AllaTo.Tests
{
    public class EZCryptoTests
    {
        [Fact]
        public void StringRoundTrip()
        {
            var crypto = new TripleDesCrypto("secret key");
            string cipher = crypto.Encrypt("Zażółć gęślą jaźń 123");
            Assert.NotEqual("Zażółć gęślą jaźń 123", cipher);
            Assert.Equal("Zażółć gęślą jaźń 123", crypto.Decrypt(cipher));
        }
    }
}
