/*
 * A workable unit with its own run interval and start-at-once flag.
 */
namespace AllaTo.Framework
{
    public interface IPipeline : IWorkable
    {
        double Interval { get; }

        bool StartAtOnce { get; }
    }
}
