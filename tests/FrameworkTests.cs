using System;
using System.Threading;
using System.Xml;
using AllaTo.Framework;
using AllaTo.Framework.Pipes;
using AllaTo.Framework.Scheduler;
using Xunit;

namespace AllaTo.Tests
{
    public class FrameworkTests
    {
        private static void WaitFor(Func<bool> condition, Func<string> m = null)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(10);
            }
            Assert.True(condition(), m?.Invoke());
        }

        [Fact]
        public void SchedulerRunsEachKindOfTaskBetweenStartAndStop()
        {
            var scheduler = new TaskScheduler();
            int every = 0, removed = 0, once = 0, daily = 0;
            scheduler.Add("every", 20, () => Interlocked.Increment(ref every));
            scheduler.Add("fails", 10, () => { throw new InvalidOperationException(); });
            TimerTask removedTask = scheduler.Add("removed", 20, () => Interlocked.Increment(ref removed));
            Thread.Sleep(100);
            Assert.Equal(0, every + removed);

            scheduler.Add("once", DateTime.Now.AddMilliseconds(500), () => Interlocked.Increment(ref once));
            scheduler.Add("daily", DateTime.Now.AddMilliseconds(600).TimeOfDay, () => Interlocked.Increment(ref daily));
            scheduler.Start();
            Assert.Equal(0, once + daily);
            WaitFor(() => removed >= 1);
            Assert.True(scheduler.Remove(removedTask));
            int removedRuns = removed;
            WaitFor(() => once == 1 && daily == 1 && every >= 5, () => $"{once} {daily} {every}");
            Thread.Sleep(100);
            Assert.Equal(1, once);
            Assert.Equal(1, daily);
            Assert.Equal(removedRuns, removed);

            scheduler.Stop();
            int stoppedRuns = every;
            Thread.Sleep(100);
            Assert.Equal(stoppedRuns, every);

            scheduler.Start();
            WaitFor(() => every > stoppedRuns);
            Assert.Equal(1, once);
            scheduler.Stop();
        }

        [Fact]
        public void FrameworkCreatesTheBufferAndRunsThePipelinesUntilStop()
        {
            var configuration = Panasonic9700Tests.Load("<input localBufferConnectionString='Data Source=buffer.sdf' />");
            var buffer = new Buffer();
            var factory = new PipelineFactory();
            IFramework framework = new Framework.Framework(configuration, buffer, new TaskScheduler(), factory);
            framework.Init();
            Assert.Equal(configuration.LocalBufferConnectionString, buffer.Created);

            framework.Start();
            WaitFor(() => factory.Transaction.Runs == 1 && factory.Attendance.Runs >= 2 && factory.Employee.Runs >= 3);
            Assert.Equal(0, factory.Device.Runs);
            Assert.Equal(1, factory.Transaction.Runs);

            framework.Stop();
            int runs = factory.Attendance.Runs + factory.Employee.Runs;
            Thread.Sleep(150);
            Assert.Equal(runs, factory.Attendance.Runs + factory.Employee.Runs);
        }

        private class Pipeline : IAttendancePipeline, IDevicePipeline, IEmployeePipeline, ITransactionPipeline
        {
            public int Runs;

            public Pipeline(double interval, bool startAtOnce)
            {
                Interval = interval;
                StartAtOnce = startAtOnce;
            }

            public double Interval { get; }

            public bool StartAtOnce { get; }

            public void DoWork() => Interlocked.Increment(ref Runs);
        }

        private class PipelineFactory : IPipelineFactory
        {
            public readonly Pipeline Transaction = new Pipeline(60000, true), Attendance = new Pipeline(30, false),
                Employee = new Pipeline(30, true), Device = new Pipeline(60000, false);

            public IAttendancePipeline CreateAttendancePipeline() => Attendance;
            public IDevicePipeline CreateDevicePipeline() => Device;
            public IEmployeePipeline CreateEmployeePipeline() => Employee;
            public ITransactionPipeline CreateTransactionPipeline() => Transaction;
        }

        private class Buffer : ILocalBufferDatabase
        {
            public string Created;

            public void CreateOrUpdateDatabase(string connectionString) => Created = connectionString;
        }
    }
}
