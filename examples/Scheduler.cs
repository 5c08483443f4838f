using System;
using System.Threading;
using AllaTo.Framework.Scheduler;

namespace Examples
{
    /// <summary>
    /// AllaTo.Framework: runs a task every given milliseconds (default 500), one at a date two
    /// seconds ahead, one daily at the time of day three seconds ahead and one that fails, for the
    /// given seconds (default 4), then stops the scheduler.
    /// </summary>
    public static class Scheduler
    {
        public static void Run(string[] args)
        {
            double interval = args.Length > 0 ? double.Parse(args[0]) : 500;
            int seconds = args.Length > 1 ? int.Parse(args[1]) : 4;
            var scheduler = new TaskScheduler();
            DateTime start = DateTime.Now;
            Action<string> say = name => Console.WriteLine("{0,6:0} ms  {1}", (DateTime.Now - start).TotalMilliseconds, name);
            scheduler.Add("every", interval, () => say("every " + interval + " ms"));
            scheduler.Add("once", start.AddSeconds(2), () => say("once, at the date"));
            scheduler.Add("daily", start.AddSeconds(3).TimeOfDay, () => say("daily, at " + start.AddSeconds(3).ToString("HH:mm:ss")));
            scheduler.Add("fails", 1000, () => { say("fails"); throw new InvalidOperationException("the failing task"); });
            scheduler.Start();
            Thread.Sleep(seconds * 1000);
            scheduler.Stop();
            say("stopped");
        }
    }
}
