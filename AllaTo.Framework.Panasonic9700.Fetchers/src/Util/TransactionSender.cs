using AllaTo.Framework.Panasonic9700.Data.Queries;
using AllaTo.Framework.Pipes;

namespace AllaTo.Framework.Util
{
    /// <summary>
    /// Sends the buffered transactions rows to the output.
    /// </summary>
    public class TransactionSender : Sender, ITransactionPipeline
    {
        public TransactionSender(IFrameworkConfiguration configuration, IOutputCommand outputCommand)
            : base(configuration, outputCommand, null, Queries.transactions_fetch_not_pushed, Queries.transactions_mark_as_pushed,
                configuration.TransactionInterval, configuration.TransactionStartAtOnce, configuration.TransactionSendMaxCount)
        {
        }
    }
}
