using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using AllaTo.Inputs.DiffFile;
using AllaTo.Inputs.File;
using CacheModel;
using Caching;
using ShopRecords;
using TenderRecords;
using Xunit;

namespace AllaTo.Tests
{
    public class AllaToTests
    {
        [Fact]
        public void ParseLineSplitsOnSingleSpacesKeepingEmptyFields()
        {
            Assert.Equal(new[] { "12", "A", "", "3.50" }, SubShopData.ParseLine("12 A  3.50"));
        }

        [Fact]
        public void CompareFileByDateOrdersOldestFirst()
        {
            string older = Path.GetTempFileName();
            Thread.Sleep(1100);
            string newer = Path.GetTempFileName();
            var paths = new ArrayList { newer, older };
            paths.Sort(new CompareFileByDate());
            Assert.Equal(new[] { older, newer }, paths.Cast<string>());
            File.Delete(older);
            File.Delete(newer);
        }

        [Fact]
        public void EntryStoreSendsWhatChanged()
        {
            var store = new EntryStore();
            string send, oldLogger;
            Assert.False(store.Update("", "x", out send, "log", out oldLogger));
            Assert.True(store.Update("k", "0123456789", out send, "log1", out oldLogger));
            Assert.Equal("0123456789", send);
            Assert.False(store.Update("k", "0123456789", out send, "log2", out oldLogger));
            Assert.Equal("log1", oldLogger);
            Assert.True(store.Update("k", "0123456789ABCD", out send, "log3", out oldLogger));
            Assert.Equal("ABCD", send);
            Assert.True(store.Update("k", "X123456789ABCDE", out send, "log4", out oldLogger));
            Assert.Equal("X123456789ABCDE", send);
            Assert.True(store.Update("k", "short", out send, "log5", out oldLogger));
            Assert.Equal("short", send);
        }

        [Fact]
        public void UpdateWithDateComparesLengthOnly()
        {
            var store = new EntryStore();
            string send, oldLogger;
            Assert.True(store.UpdateWithDate("k", "abc", DateTime.Now, out send, "l", out oldLogger));
            Assert.False(store.UpdateWithDate("k", "xyz", DateTime.Now, out send, "l", out oldLogger));
            Assert.True(store.UpdateWithDate("k", "xyz12", DateTime.Now, out send, "l", out oldLogger));
            Assert.Equal("12", send);
        }

        [Fact]
        public void RemoveEntryDeletesTheRememberedFile()
        {
            var store = new EntryStore();
            string file = Path.GetTempFileName();
            string send, oldLogger;
            store.Update("k", "text", out send, file, out oldLogger);
            Assert.True(store.RemoveEntry("k"));
            Assert.False(File.Exists(file));
            Assert.False(store.RemoveEntry("k"));
        }

        [Fact]
        public void ShopTransactionBuildsOneRecordAndRefusesARepeatedLine()
        {
            ShopTransaction.RegNumber = "R7";
            string line = string.Join(" ", Enumerable.Range(0, 200).Select(i => "shop" + i));
            var doc = new XmlDocument();
            XmlNode record = doc.AppendChild(doc.CreateElement("record"));
            var transaction = new ShopTransaction(line, doc, record);
            Assert.Equal(200, record.ChildNodes.Count);
            Assert.Equal("storeN", record.FirstChild.Name);
            Assert.Equal("R7", record["regN"].InnerText);
            Assert.Equal("shop7", transaction.FieldValues["regN"]);
            Assert.NotNull(record["undefined0"]);
            Assert.Equal(doc.OuterXml, transaction.OuterXml);
            Assert.Throws<ArgumentException>(() => new ShopTransaction(line, new XmlDocument(), doc.CreateElement("other")));
        }

        [Fact]
        public void TenderTransactionTakesRegNFromTheSecondColumn()
        {
            TenderTransaction.RegNumber = "R9";
            var doc = new XmlDocument();
            XmlNode record = doc.AppendChild(doc.CreateElement("record"));
            var transaction = new TenderTransaction("1 2 3", doc, record);
            Assert.Equal("R9", record["regN"].InnerText);
            Assert.Equal("2", transaction.FieldValues["regN"]);
            Assert.Equal("tdate", record.LastChild.Name);
        }
    }
}
