using System;
using System.Xml;
using allaToConfiguration;
using Xunit;

namespace AllaTo.Tests
{
    public class AllaToConfigurationTests
    {
        private static XmlNode Node(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        private static ScheduleConfiguration Schedule(string daysFilter)
        {
            return new ScheduleConfiguration(Node("<schedule mode='daily' daysFilter='" + daysFilter + "' date='-1' time='08:00:00' enabled='true'/>"));
        }

        [Fact]
        public void ServiceUpdaterBuildsItsApplications()
        {
            var configuration = new ServiceUpdaterConfiguration(Node("<updater enabled='true'><applications><application name='a'/><application name='b'/></applications></updater>"));
            Assert.True(configuration.Enabled);
            Assert.Equal(2, configuration.Applications.Length);
            Assert.Equal("b", configuration.Applications[1].Node.Attributes["name"].Value);
        }

        [Fact]
        public void DaysFilterMatchesTheNamedDays()
        {
            string today = DateTime.Now.DayOfWeek.ToString().Substring(0, 3).ToLower().Replace("wed", "wen");
            string tomorrow = DateTime.Now.AddDays(1).DayOfWeek.ToString().Substring(0, 3).ToLower().Replace("wed", "wen");
            Assert.True(Schedule(today).MatchFilterCriteria);
            Assert.True(Schedule(tomorrow + "|" + today).MatchFilterCriteria);
            Assert.False(Schedule(tomorrow).MatchFilterCriteria);
            Assert.False(Schedule("").MatchFilterCriteria);
        }

        [Fact]
        public void DueTimeAfterAPastStartIsTheNextRun()
        {
            DateTime next = DateTime.Today.AddHours(DateTime.Now.Hour < 8 ? 8 : 32);
            Assert.InRange(next - DateTime.Now.AddMilliseconds(Schedule("").DueTime), TimeSpan.Zero, TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void IntervalTakesSecondsMinutesHoursOrATimeSpan()
        {
            Func<string, int> period = interval => new ScheduleConfiguration(Node("<s mode='interval' daysFilter='' date='' time='' interval='" + interval + "' enabled='false'/>")).Period;
            Assert.Equal(90000, period("90s"));
            Assert.Equal(120000, period("2m"));
            Assert.Equal(3600000, period("1h"));
            Assert.Equal(90000, period("00:01:30"));
            Assert.Equal(2147483000, period(""));
            Assert.Throws<Exception>(() => period("5"));
        }
    }
}
