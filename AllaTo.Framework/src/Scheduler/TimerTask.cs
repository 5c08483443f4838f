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
        private DateTime _due;
        private bool _ranOnce;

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
                // A task for one date runs once, even when its scheduler is stopped and started again.
                if (_timer == null && !_ranOnce)
                {
                    _timer = new Timer(_Run);
                    _due = RunAt ?? _NextTimeOfDay(DateTime.Now.Date);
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

        /// <summary>
        /// Sets the timer to the next run: Interval from now, or the date that _due holds.
        /// </summary>
        private void _Arm()
        {
            double due = RunAt.HasValue || TimeOfDay.HasValue ? (_due - DateTime.Now).TotalMilliseconds : Interval;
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
                // A timer may fire a little early, or before a far date: it waits again.
                if ((RunAt.HasValue || TimeOfDay.HasValue) && DateTime.Now < _due)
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
                _ranOnce = RunAt.HasValue;
                if (TimeOfDay.HasValue)
                {
                    _due = _NextTimeOfDay(_due.Date.AddDays(1));
                }
                if (_timer != null && !RunAt.HasValue)
                {
                    _Arm();
                }
            }
        }

        /// <summary>
        /// The first time of day from the given day on that is still to come.
        /// </summary>
        private DateTime _NextTimeOfDay(DateTime day)
        {
            DateTime next = day + TimeOfDay.GetValueOrDefault();
            return next > DateTime.Now ? next : next.AddDays(1);
        }
    }
}
