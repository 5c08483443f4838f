namespace AllaTo.Framework.Pipes
{
    /// <summary>
    /// The pipeline that sends the buffered employee rows; the pipeline factory creates it.
    /// </summary>
    public interface IEmployeePipeline : IPipeline
    {
    }
}
