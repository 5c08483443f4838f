/*
 * A stored-procedure command that also carries an array of raw strings.
 */
namespace AllaTo.Framework
{
    using EZCommon.Data;

    public interface IOutputCommand : IStoredProcedure
    {
        string[] RawData { get; set; }
    }
}
