using AllaTo.Framework.Panasonic9700.Data.Queries;
using AllaTo.Framework.Pipes;

namespace AllaTo.Framework.Util
{
    /// <summary>
    /// Sends the buffered device availability rows to the output.
    /// </summary>
    public class DeviceSender : Sender, IDevicePipeline
    {
        public DeviceSender(IFrameworkConfiguration configuration, IOutputCommand outputCommand, IFetchDevices fetcher)
            : base(configuration, outputCommand, fetcher, Queries.devices_fetch_not_pushed, Queries.devices_mark_as_pushed,
                configuration.DeviceInterval, configuration.DeviceStartAtOnce, 0)
        {
        }
    }
}
