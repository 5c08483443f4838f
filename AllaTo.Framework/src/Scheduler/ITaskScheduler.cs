/*
 * Registers named actions by milliseconds, DateTime or TimeSpan. Each returns a TimerTask handle
 * that Remove accepts later.
 */
namespace AllaTo.Framework.Scheduler
{
    using System;

    public interface ITaskScheduler
    {
        TimerTask Add(string name, double milliseconds, Action action);
        TimerTask Add(string name, DateTime runAt, Action action);
        TimerTask Add(string name, TimeSpan runAt, Action action);
        bool Remove(TimerTask timerTask);
        void RemoveAll();
        void Start();
        void Stop();
    }
}
