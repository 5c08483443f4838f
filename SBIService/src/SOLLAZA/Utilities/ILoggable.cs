namespace SOLLAZA.Utilities
{
  /// <summary>An object that writes its own state to the log.</summary>
  public interface ILoggable
  {
    void LogMe(string title);
  }
}
