/*
 * Parses a schedule element into a start moment, a repeat period and a weekday filter, then
 * reports how long to wait before the next run and whether a run may happen today. The constructor
 * resolves the date, time and interval attributes once, and any of them may be relative to the
 * clock at construction. DueTime and MatchFilterCriteria merge the date's day with the time's
 * clock part and compare the result with DateTime.Now on each read. Period converts the interval
 * from seconds to milliseconds.
 */
using System;
using System.Xml;

namespace allaToConfiguration
{
    public class ScheduleConfiguration
    {
        /// <summary>
        /// Bit flags combined with |; Monday uses 128 and none uses 64, so each value has its own
        /// bit.
        /// </summary>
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
        /// <summary>
        /// Only the year, month and day of date and the hour, minute and second of time are used,
        /// merged into one start moment.
        /// </summary>
        private DateTime date;
        private DateTime time;

        /// <summary>
        /// Milliseconds to the next run: before the start moment, the time left until it; after it,
        /// the rest of the current period. Example: with a period of 60000, 150000 ms past the
        /// start gives 150000 % 60000 = 30000, so 60000 - 30000 = 30000. A start equal to now gives
        /// 0.
        /// </summary>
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
        /// <summary>
        /// True while the start moment is still ahead, whatever the filter; after that, true only
        /// when today's weekday bit is set in the filter.
        /// </summary>
        public bool MatchFilterCriteria
        {
            get
            {
                DateTime dateTime = new DateTime(this.date.Year, this.date.Month, this.date.Day, this.time.Hour, this.time.Minute, this.time.Second);
                if (DateTime.Compare(dateTime, DateTime.Now) > 0)
                {
                    return true;
                }
                // ParseDaysFilterValue starts from none and ORs days in, so this equals none only
                // for an empty or none-only filter; "mon|fri" gives 64|128|8 = 200 and passes this
                // check.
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
        /// <summary>
        /// The interval is in seconds, so daily mode's 86400 gives 86400000 ms.
        /// </summary>
        public int Period
        {
            get
            {
                return 1000 * this.interval;
            }
        }
        /// <summary>
        /// The mode, daysFilter, date, time and enabled attributes must exist, or .Value throws
        /// NullReferenceException; interval is read only in interval mode. Enum.Parse is
        /// case-sensitive here, so mode must be exactly daily or interval.
        /// </summary>
        public ScheduleConfiguration(System.Xml.XmlNode node)
        {
            mode = (ScheduleMode)Enum.Parse(typeof(ScheduleMode), node.Attributes["mode"].Value);
            daysFilter = ParseDaysFilterValue(node.Attributes["daysFilter"].Value);
            string dateText = node.Attributes["date"].Value;
            int sign;
            // A date made of an optional sign and an integer is a day offset from now, e.g. "-1"
            // is yesterday and "+3" is three days ahead. Other text goes to DateTime.Parse with
            // any sign dropped, and an empty date means today.
            if (!string.IsNullOrEmpty(dateText))
            {
                sign = 1;
                if ('+' == dateText[0] || '-' == dateText[0])
                {
                    sign = (('+' == dateText[0]) ? 1 : -1);
                    dateText = dateText.Substring(1);
                }
                int days;
                if (int.TryParse(dateText, out days))
                {
                    date = DateTime.Now.AddDays(sign * days);
                }
                else
                {
                    date = DateTime.Parse(dateText);
                }
            }
            else
            {
                date = DateTime.Now;
            }
            string timeText = node.Attributes["time"].Value;
            if (!string.IsNullOrEmpty(timeText))
            {
                sign = 1;
                if ('+' == timeText[0] || '-' == timeText[0])
                {
                    sign = (('+' == timeText[0]) ? 1 : -1);
                    timeText = timeText.Substring(1);
                }
                // After the sign is removed the time needs at least two characters, so a single
                // character throws.
                if (timeText.Length > 1)
                {
                    char timeUnit = timeText[timeText.Length - 1];
                    // A trailing s, m or h makes the rest an offset from now, e.g. "+30m" is now
                    // plus 30 minutes; the part before the unit must be an integer or int.Parse
                    // throws.
                    if ('s' == timeUnit || 'm' == timeUnit || 'h' == timeUnit)
                    {
                        timeText = timeText.Substring(0, timeText.Length - 1);
                        if (timeUnit != 'm')
                        {
                            if (timeUnit != 'h')
                            {
                                if (timeUnit == 's')
                                {
                                    this.time = DateTime.Now.AddSeconds(sign * int.Parse(timeText));
                                }
                            }
                            else
                            {
                                this.time = DateTime.Now.AddHours(sign * int.Parse(timeText));
                            }
                        }
                        else
                        {
                            this.time = DateTime.Now.AddMinutes(sign * int.Parse(timeText));
                        }
                    }
                    else
                    {
                        // Exactly one colon means a duration added to now, so "10:30" is ten and a
                        // half hours from now; any other count, as in "10:30:00", is parsed by
                        // DateTime.Parse as a clock time.
                        if (timeText.Split(new[] { ':' }).Length != 2)
                        {
                            this.time = DateTime.Parse(timeText);
                        }
                        else
                        {
                            this.time = DateTime.Now.AddSeconds(sign * TimeSpan.Parse(timeText).TotalSeconds);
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
                string intervalText = node.Attributes["interval"].Value;
                if (!string.IsNullOrEmpty(intervalText))
                {
                    // As with time, a single character throws. A trailing s, m or h converts to
                    // seconds, e.g. "5m" gives 300 and "2h" gives 7200; other text goes through
                    // TimeSpan.Parse, e.g. "00:05:00" gives 300.
                    if (intervalText.Length > 1)
                    {
                        char intervalUnit = intervalText[intervalText.Length - 1];
                        if ('s' == intervalUnit || 'm' == intervalUnit || 'h' == intervalUnit)
                        {
                            intervalText = intervalText.Substring(0, intervalText.Length - 1);
                            if (intervalUnit != 'm')
                            {
                                if (intervalUnit != 'h')
                                {
                                    if (intervalUnit == 's')
                                    {
                                        interval = int.Parse(intervalText);
                                    }
                                }
                                else
                                {
                                    interval = 60 * 60 * int.Parse(intervalText);
                                }
                            }
                            else
                            {
                                interval = 60 * int.Parse(intervalText);
                            }
                        }
                        else
                        {
                            interval = (int)TimeSpan.Parse(intervalText).TotalSeconds;
                        }
                    }
                    else
                    {
                        throw new Exception("Unrecognized parameter format: 'interval'");
                    }
                }
                else
                {
                    // With no interval the period is as long as an int allows: int.MaxValue / 1000
                    // = 2147483 s, so Period's 1000 * interval = 2147483000 ms still fits in an
                    // int.
                    interval = int.MaxValue / 1000;
                }
            }
            Enabled = bool.Parse(node.Attributes["enabled"].Value);
        }

        /// <summary>
        /// Splits on | and ORs each part into a value that already holds none; each part must parse
        /// as a Days value with exact case, or Enum.Parse throws ArgumentException.
        /// </summary>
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
