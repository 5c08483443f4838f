namespace EZCommon.Data
{
    /// <summary>
    /// A stored procedure on a database or a web service. Execute runs it with the values set
    /// on the command.
    /// </summary>
    public interface IStoredProcedure
    {
        void Execute();
    }
}
