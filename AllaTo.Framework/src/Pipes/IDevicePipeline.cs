namespace AllaTo.Framework.Pipes
{
    /// <summary>
    /// The pipeline that sends the buffered device rows; the pipeline factory creates it.
    /// </summary>
    public interface IDevicePipeline : IPipeline
    {
    }
}
