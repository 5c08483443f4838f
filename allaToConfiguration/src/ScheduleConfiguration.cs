using System;
using System.Xml;

namespace allaToConfiguration
{
    public class ScheduleConfiguration
    {
        public enum Days
        {
            mon = 128,
            tue = 1,
            wen = 2,
            thu = 4,
            fri = 8,
            sat = 16,
            sun = 32,
            none = 64
        }

        public enum ScheduleMode
        {
            daily = 0,
            interval = 1
        }

        private readonly ScheduleConfiguration.Days daysFilter;
        private readonly int interval;
        private readonly ScheduleConfiguration.ScheduleMode mode;
        private DateTime date;
        private DateTime time;

        public int DueTime
        {
            get
            {
                DateTime dateTime = new DateTime(this.date.Year, this.date.Month, this.date.Day, this.time.Hour, this.time.Minute, this.time.Second);
                if (DateTime.Compare(dateTime, DateTime.Now) > 0)
                {
                    TimeSpan timeSpan = dateTime.Subtract(DateTime.Now);
                    return (int)timeSpan.TotalMilliseconds;
                }
                if (DateTime.Compare(dateTime, DateTime.Now) < 0)
                {
                    return (int)(this.Period - DateTime.Now.Subtract(dateTime).TotalMilliseconds % this.Period);
                }
                return 0;
            }
        }
        public bool Enabled { get; private set; }
        public bool MatchFilterCriteria
        {
            get
            {
                DateTime dateTime = new DateTime(this.date.Year, this.date.Month, this.date.Day, this.time.Hour, this.time.Minute, this.time.Second);
                if (DateTime.Compare(dateTime, DateTime.Now) > 0)
                {
                    return true;
                }
                if (this.daysFilter == ScheduleConfiguration.Days.none)
                {
                    return false;
                }
                DateTime now = DateTime.Now;
                switch (now.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        if ((this.daysFilter & ScheduleConfiguration.Days.mon) != 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Tuesday:
                        if ((this.daysFilter & ScheduleConfiguration.Days.tue) != 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Wednesday:
                        if ((this.daysFilter & ScheduleConfiguration.Days.wen) != 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Thursday:
                        if ((this.daysFilter & ScheduleConfiguration.Days.thu) != 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Friday:
                        if ((this.daysFilter & ScheduleConfiguration.Days.fri) != 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Saturday:
                        if ((this.daysFilter & ScheduleConfiguration.Days.sat) != 0)
                        {
                            return true;
                        }
                        break;
                    case DayOfWeek.Sunday:
                        if ((this.daysFilter & ScheduleConfiguration.Days.sun) != 0)
                        {
                            return true;
                        }
                        break;
                    default:
                        return true;
                }
                return false;
            }
        }
        public int Period
        {
            get
            {
                return 1000 * this.interval;
            }
        }
        public ScheduleConfiguration(System.Xml.XmlNode node)
        {
            mode = (ScheduleMode)Enum.Parse(typeof(ScheduleMode), node.Attributes["mode"].Value);
            daysFilter = ParseDaysFilterValue(node.Attributes["daysFilter"].Value);
            string text = node.Attributes["date"].Value;
            int num;
            if (!string.IsNullOrEmpty(text))
            {
                num = 1;
                if ('+' == text[0] || '-' == text[0])
                {
                    num = (('+' == text[0]) ? 1 : -1);
                    text = text.Substring(1);
                }
                int days;
                if (int.TryParse(text, out days))
                {
                    date = DateTime.Now.AddDays((double)(num * days));
                }
                else
                {
                    date = DateTime.Parse(text);
                }
            }
            else
            {
                date = DateTime.Now;
            }
            string text2 = node.Attributes["time"].Value;
            if (!string.IsNullOrEmpty(text2))
            {
                num = 1;
                if ('+' == text2[0] || '-' == text2[0])
                {
                    num = (('+' == text2[0]) ? 1 : -1);
                    text2 = text2.Substring(1);
                }
                if (text2.Length > 1)
                {
                    char c = text2[text2.Length - 1];
                    if ('s' == c || 'm' == c || 'h' == c)
                    {
                        text2 = text2.Substring(0, text2.Length - 1);
                        if (c != 'm')
                        {
                            if (c != 'h')
                            {
                                if (c == 's')
                                {
                                    this.time = DateTime.Now.AddSeconds((double)(num * int.Parse(text2)));
                                }
                            }
                            else
                            {
                                this.time = DateTime.Now.AddHours((double)(num * int.Parse(text2)));
                            }
                        }
                        else
                        {
                            this.time = DateTime.Now.AddMinutes((double)(num * int.Parse(text2)));
                        }
                    }
                    else
                    {
                        if (text2.Split(new[] { ':' }).Length != 2)
                        {
                            this.time = DateTime.Parse(text2);
                        }
                        else
                        {
                            this.time = DateTime.Now.AddSeconds(num * TimeSpan.Parse(text2).TotalSeconds);
                        }
                    }
                }
                else
                {
                    throw new Exception("Unrecognized parameter format: 'time'");
                }
            }
            else
            {
                this.time = DateTime.Now;
            }
            if (mode == ScheduleMode.daily)
            {
                interval = 86400;
            }
            else
            {
                string text3 = node.Attributes["interval"].Value;
                if (!string.IsNullOrEmpty(text3))
                {
                    if (text3.Length > 1)
                    {
                        char c2 = text3[text3.Length - 1];
                        if ('s' == c2 || 'm' == c2 || 'h' == c2)
                        {
                            text3 = text3.Substring(0, text3.Length - 1);
                            if (c2 != 'm')
                            {
                                if (c2 != 'h')
                                {
                                    if (c2 == 's')
                                    {
                                        interval = int.Parse(text3);
                                    }
                                }
                                else
                                {
                                    interval = 60 * 60 * int.Parse(text3);
                                }
                            }
                            else
                            {
                                interval = 60 * int.Parse(text3);
                            }
                        }
                        else
                        {
                            interval = (int)TimeSpan.Parse(text3).TotalSeconds;
                        }
                    }
                    else
                    {
                        throw new Exception("Unrecognized parameter format: 'interval'");
                    }
                }
                else
                {
                    interval = int.MaxValue / 1000;
                }
            }
            Enabled = bool.Parse(node.Attributes["enabled"].Value);
        }

        private static ScheduleConfiguration.Days ParseDaysFilterValue(string text)
        {
            ScheduleConfiguration.Days days = ScheduleConfiguration.Days.none;
            if (string.IsNullOrEmpty(text))
            {
                return days;
            }
            foreach (string value in text.Split(new[] { '|' }))
            {
                days |= (ScheduleConfiguration.Days)Enum.Parse(typeof(ScheduleConfiguration.Days), value);
            }
            return days;
        }
    }
}
