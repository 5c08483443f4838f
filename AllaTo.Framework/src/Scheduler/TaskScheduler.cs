namespace AllaTo.Framework.Scheduler
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds the named tasks. Nothing runs before Start or after Stop; a task added while the
    /// scheduler runs starts at once.
    /// </summary>
    public class TaskScheduler : ITaskScheduler
    {
        private readonly List<TimerTask> _tasks = new List<TimerTask>();
        private bool _started;

        public TimerTask Add(string name, double milliseconds, Action action)
        {
            return _Add(new TimerTask(name, action, milliseconds, null, null));
        }

        public TimerTask Add(string name, DateTime runAt, Action action)
        {
            return _Add(new TimerTask(name, action, 0, runAt, null));
        }

        public TimerTask Add(string name, TimeSpan runAt, Action action)
        {
            return _Add(new TimerTask(name, action, 0, null, runAt));
        }

        public bool Remove(TimerTask timerTask)
        {
            bool removed;
            lock (_tasks)
            {
                removed = _tasks.Remove(timerTask);
            }
            timerTask.Stop();
            return removed;
        }

        public void RemoveAll()
        {
            _Stop(true);
        }

        /// <summary>
        /// Each task is started outside the list's lock, as _Stop stops them.
        /// </summary>
        public void Start()
        {
            TimerTask[] tasks;
            lock (_tasks)
            {
                _started = true;
                tasks = _tasks.ToArray();
            }
            Array.ForEach(tasks, t => t.Start());
        }

        public void Stop()
        {
            _Stop(false);
        }

        /// <summary>
        /// Each task is stopped outside the list's lock, so an action that is running may still
        /// add or remove tasks while Stop waits for it.
        /// </summary>
        private void _Stop(bool clear)
        {
            TimerTask[] tasks;
            lock (_tasks)
            {
                _started &= clear;
                tasks = _tasks.ToArray();
                if (clear)
                {
                    _tasks.Clear();
                }
            }
            Array.ForEach(tasks, t => t.Stop());
        }

        private TimerTask _Add(TimerTask timerTask)
        {
            lock (_tasks)
            {
                _tasks.Add(timerTask);
                if (_started)
                {
                    timerTask.Start();
                }
            }
            return timerTask;
        }
    }
}
