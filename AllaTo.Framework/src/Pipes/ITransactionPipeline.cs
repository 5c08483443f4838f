namespace AllaTo.Framework.Pipes
{
    /// <summary>
    /// The pipeline that sends the buffered transaction rows; the pipeline factory creates it.
    /// </summary>
    public interface ITransactionPipeline : IPipeline
    {
    }
}
