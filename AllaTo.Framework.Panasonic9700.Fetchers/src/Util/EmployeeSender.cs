using AllaTo.Framework.Panasonic9700.Data.Queries;
using AllaTo.Framework.Pipes;

namespace AllaTo.Framework.Util
{
    /// <summary>
    /// Sends the buffered employee rows to the output.
    /// </summary>
    public class EmployeeSender : Sender, IEmployeePipeline
    {
        public EmployeeSender(IFrameworkConfiguration configuration, IOutputCommand outputCommand, IFetchEmployee fetcher)
            : base(configuration, outputCommand, fetcher, Queries.employee_fetch_not_pushed, Queries.employee_mark_as_pushed,
                configuration.EmployeeInterval, configuration.EmployeeStartAtOnce, configuration.EmployeeSendMaxCount)
        {
        }
    }
}
