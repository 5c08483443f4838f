using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using SBIService;
using SBIService.Utilities;
using Xunit;

namespace AllaTo.Tests
{
    /// <summary>The service's clients and cache are static, so these tests run one after another.</summary>
    [Collection("SBIService")]
    public class SBIServiceTests
    {
        [CallbackBehavior(UseSynchronizationContext = false)]
        public class Client : IClientCallback
        {
            public readonly List<string> Received = new List<string>();
            public readonly AutoResetEvent Arrived = new AutoResetEvent(false);
            public bool Fails;
            public string FailsOn;

            public void DataUpdate(string data)
            {
                if (Fails || data == FailsOn) throw new CommunicationObjectAbortedException("channel gone");
                lock (Received) Received.Add(data);
                Arrived.Set();
            }
        }

        internal static Uri FreeAddress(string name)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new Uri($"net.tcp://127.0.0.1:{port}/{name}");
        }

        [Fact]
        public void MadeUpKeyIsRefusedOverWcfAndPublishedDataReachesAClient()
        {
            var binding = new NetTcpBinding(SecurityMode.None);
            var subscriberHost = new ServiceHost(typeof(SBIServiceSubscriber));
            var publisherHost = new ServiceHost(typeof(SBIServicePublisher));
            var subscriberAddress = FreeAddress("sub");
            var publisherAddress = FreeAddress("pub");
            subscriberHost.AddServiceEndpoint(typeof(ISBIServiceSubscriber), binding, subscriberAddress);
            publisherHost.AddServiceEndpoint(typeof(ISBIServicePublisher), binding, publisherAddress);
            subscriberHost.Open();
            publisherHost.Open();
            try
            {
                var refused = new Client();
                var factory = new DuplexChannelFactory<ISBIServiceSubscriber>(new InstanceContext(refused), binding, subscriberAddress.ToString());
                factory.CreateChannel().RegisterForUpdates("made-up-key");
                Assert.True(refused.Arrived.WaitOne(15000));
                var status = XElement.Parse(refused.Received[0]);
                Assert.Equal("SBIRegistrationStatus", status.Name.LocalName);
                Assert.Equal("false", (string)status.Attribute("isValid"));
                lock (SBIDataUpdate.Callbacks) Assert.Empty(SBIDataUpdate.Callbacks);

                var client = new Client();
                SBIDataUpdate.Callbacks.Add(Guid.NewGuid(), client);
                new ChannelFactory<ISBIServicePublisher>(binding, publisherAddress.ToString()).CreateChannel().PublishData("<data n=\"1\"/>");
                Assert.True(client.Arrived.WaitOne(15000));
                Assert.Equal("<data n=\"1\"/>", client.Received[0]);
            }
            finally
            {
                SBIDataUpdate.Callbacks.Clear();
                publisherHost.Abort();
                subscriberHost.Abort();
            }
        }

        [Fact]
        public void DataWithoutClientsIsCachedAndSentAfterTheNextDataAndFailingClientsAreDropped()
        {
            try
            {
                SBIDataUpdate.SendUpdateToClients((object)"<cached/>");
                SBIDataUpdate.SendUpdateToClients((object)"<sbiHeartbeat/>");
                var client = new Client();
                var failing = new Client { Fails = true };
                var failingKey = Guid.NewGuid();
                SBIDataUpdate.Callbacks.Add(failingKey, failing);
                SBIDataUpdate.Callbacks.Add(Guid.NewGuid(), client);
                SBIDataUpdate.SendUpdateToClients((object)"<fresh/>");

                Assert.Equal("<fresh/>", client.Received[0]);
                Assert.Contains("<cached/>", client.Received);
                Assert.DoesNotContain("<sbiHeartbeat/>", client.Received);
                Assert.False(SBIDataUpdate.Callbacks.ContainsKey(failingKey));
                Assert.Single(SBIDataUpdate.Callbacks);

                // A client that fails while the cache is flushed to it leaves the cached data for the next one.
                SBIDataUpdate.Callbacks.Clear();
                SBIDataUpdate.SendUpdateToClients((object)"<kept/>");
                SBIDataUpdate.Callbacks.Add(Guid.NewGuid(), new Client { FailsOn = "<kept/>" });
                SBIDataUpdate.SendUpdateToClients((object)"<next/>");
                SBIDataUpdate.Callbacks.Add(Guid.NewGuid(), client);
                SBIDataUpdate.SendUpdateToClients((object)"<last/>");
                Assert.Contains("<kept/>", client.Received);
            }
            finally
            {
                SBIDataUpdate.Callbacks.Clear();
            }
        }

        [Fact]
        public void HeartbeatReachesClientsAndUnregisterRemovesThem()
        {
            var client = new Client();
            var key = Guid.NewGuid();
            SBIDataUpdate.Callbacks.Add(key, client);
            try
            {
                typeof(SBIServiceSubscriber).GetMethod("HeartbeatElapsed", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { null, null });
                Assert.True(client.Arrived.WaitOne(15000));
                Assert.Equal("sbiHeartbeat", XElement.Parse(client.Received[0]).Name.LocalName);

                new SBIServiceSubscriber().UnregisterForUpdates(key);
                Assert.Empty(SBIDataUpdate.Callbacks);
            }
            finally
            {
                SBIDataUpdate.Callbacks.Clear();
            }
        }

        [Fact]
        public void CacheDropsWhatIsOlderThanAnHour()
        {
            var cache = new SBIDataCache();
            cache.Enqueue("old");
            cache.Enqueue("new");
            var times = (Queue<DateTime>)typeof(SBIDataCache).GetField("_times", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cache);
            times.Clear();
            times.Enqueue(DateTime.Now.AddMinutes(-61));
            times.Enqueue(DateTime.Now.AddMinutes(-59));
            typeof(SBIDataCache).GetMethod("CacheTimeoutCallback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cache, new object[] { null });
            Assert.Single(cache);
            Assert.Equal("new", cache.Dequeue());
        }

        [Theory]
        [InlineData(2, null)]
        [InlineData(3, null)]
        [InlineData(1, "pass phrase")]
        public void CryptoRoundTrips(int algorithmNumber, string key)
        {
            var algorithm = (EncryptionAlgorithmConstants)algorithmNumber;
            var partKey = Crypto.InitialKey;
            var file = Path.GetTempFileName();
            try
            {
                if (key != null) Crypto.PassPhrase = key;
                Crypto.EncryptionMode = Crypto.EncryptionModeConstants.CBC;
                var cipher = Crypto.EncryptTextToString("round trip text", algorithm);
                Assert.NotEqual("round trip text", cipher);
                Assert.Equal("round trip text", Crypto.DecryptTextFromString(cipher, algorithm));
                Crypto.EncryptTextToFile("round trip text", file, algorithm);
                Assert.Equal("round trip text", Crypto.DecryptTextFromFile(file, algorithm));
            }
            finally
            {
                Crypto.InitialKey = partKey;
                File.Delete(file);
            }
        }
    }
}
