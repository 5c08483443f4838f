using AllaTo.Framework.Panasonic9700.Data.Queries;
using AllaTo.Framework.Pipes;

namespace AllaTo.Framework.Util
{
    /// <summary>
    /// Sends the buffered attendance rows to the output.
    /// </summary>
    public class AttendanceSender : Sender, IAttendancePipeline
    {
        public AttendanceSender(IFrameworkConfiguration configuration, IOutputCommand outputCommand, IFetchAttendance fetcher)
            : base(configuration, outputCommand, fetcher, Queries.attendance_fetch_not_pushed, Queries.attendance_mark_as_pushed,
                configuration.AttendanceInterval, configuration.AttendanceStartAtOnce, configuration.AttendanceSendMaxCount)
        {
        }
    }
}
