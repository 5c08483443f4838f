namespace AllaTo.Framework
{
    using System;
    using AllaTo.Framework.Scheduler;

    /// <summary>
    /// The connector's lifecycle: Init creates or updates the local buffer, Start schedules the
    /// four pipelines by their intervals, and Stop ends the scheduled work.
    /// </summary>
    public class Framework : IFramework
    {
        private readonly IFrameworkConfiguration _configuration;
        private readonly ILocalBufferDatabase _localBufferDatabase;
        private readonly ITaskScheduler _scheduler;
        private readonly IPipelineFactory _pipelineFactory;

        public Framework(IFrameworkConfiguration configuration, ILocalBufferDatabase localBufferDatabase, ITaskScheduler scheduler, IPipelineFactory pipelineFactory)
        {
            _configuration = configuration;
            _localBufferDatabase = localBufferDatabase;
            _scheduler = scheduler;
            _pipelineFactory = pipelineFactory;
        }

        public void Init()
        {
            _localBufferDatabase.CreateOrUpdateDatabase(_configuration.LocalBufferConnectionString);
        }

        public void Start()
        {
            IPipeline[] pipelines = { _pipelineFactory.CreateTransactionPipeline(), _pipelineFactory.CreateAttendancePipeline(), _pipelineFactory.CreateEmployeePipeline(), _pipelineFactory.CreateDevicePipeline() };
            foreach (IPipeline pipeline in pipelines)
            {
                string name = pipeline.GetType().Name;
                // The run at once and the repeated runs never work on the same pipeline together.
                Action work = () => { lock (pipeline) { pipeline.DoWork(); } };
                if (pipeline.StartAtOnce)
                {
                    _scheduler.Add(name, DateTime.Now, work);
                }
                _scheduler.Add(name, pipeline.Interval, work);
            }
            _scheduler.Start();
        }

        public void Stop()
        {
            _scheduler.Stop();
            _scheduler.RemoveAll();
        }
    }
}
