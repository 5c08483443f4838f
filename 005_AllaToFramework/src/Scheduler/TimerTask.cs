namespace AllaTo.Framework.Scheduler
{
    using System;
    using System.Threading;
    using Common.Logging;

    /// <summary>
    /// A named action that its scheduler runs every Interval milliseconds, once at RunAt, or daily
    /// at TimeOfDay. The next run is set after the action returns, so one task never overlaps
    /// itself, and an action that throws is logged and keeps its schedule.
    /// </summary>
    public class TimerTask
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TimerTask));
        private readonly object _sync = new object();
        private Timer _timer;

        internal TimerTask(string name, Action action, double interval, DateTime? runAt, TimeSpan? timeOfDay)
        {
            Name = name;
            Action = action;
            Interval = interval;
            RunAt = runAt;
            TimeOfDay = timeOfDay;
        }

        public string Name { get; }

        public Action Action { get; }

        public double Interval { get; }

        public DateTime? RunAt { get; }

        public TimeSpan? TimeOfDay { get; }

        internal void Start()
        {
            lock (_sync)
            {
                if (_timer == null)
                {
                    _timer = new Timer(_Run);
                    _Arm();
                }
            }
        }

        /// <summary>
        /// Waits for a run in progress, so the action does not run after this returns.
        /// </summary>
        internal void Stop()
        {
            lock (_sync)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        private void _Arm()
        {
            DateTime now = DateTime.Now;
            double due;
            if (RunAt.HasValue)
            {
                due = (RunAt.Value - now).TotalMilliseconds;
            }
            else if (TimeOfDay.HasValue)
            {
                DateTime next = now.Date + TimeOfDay.Value;
                due = ((next > now ? next : next.AddDays(1)) - now).TotalMilliseconds;
            }
            else
            {
                due = Interval;
            }
            // A timer waits at most int.MaxValue milliseconds; a later date is checked again then.
            _timer.Change((long)Math.Min(Math.Max(due, 0), int.MaxValue), Timeout.Infinite);
        }

        private void _Run(object state)
        {
            lock (_sync)
            {
                // A callback of a timer that was stopped since finds another timer, or none.
                if (state != _timer)
                {
                    return;
                }
                if (RunAt.HasValue && DateTime.Now < RunAt.Value)
                {
                    _Arm();
                    return;
                }
                try
                {
                    Action();
                }
                catch (Exception e)
                {
                    _log.Error("Scheduled task " + Name + " failed", e);
                }
                if (_timer != null && !RunAt.HasValue)
                {
                    _Arm();
                }
            }
        }
    }
}
