namespace AllaTo.Framework.Pipes
{
    /// <summary>
    /// The pipeline that sends the buffered attendance rows; the pipeline factory creates it.
    /// </summary>
    public interface IAttendancePipeline : IPipeline
    {
    }
}
