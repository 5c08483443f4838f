/*
 * Builds one pipeline each for attendance, devices, employees and transactions, returning each
 * through its own interface.
 */
namespace AllaTo.Framework
{
    using AllaTo.Framework.Pipes;

    public interface IPipelineFactory
    {
        IAttendancePipeline CreateAttendancePipeline();
        IDevicePipeline CreateDevicePipeline();
        IEmployeePipeline CreateEmployeePipeline();
        ITransactionPipeline CreateTransactionPipeline();
    }
}
