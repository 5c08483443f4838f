using System;
using System.Drawing;
using Gurock.SmartInspect;

namespace SOLLAZA.Utilities
{
  /// <summary>
  /// Base of a program's logging singleton: SetupLogging opens a SmartInspect session on the log
  /// file given to the constructor, and every Log method hands on to that session.
  /// </summary>
  public abstract class LoggingBase
  {
    private readonly string _logfileLocation;
    private readonly Color _loggingColor;
    private readonly int _maxLogFiles;
    private Session _session;

    protected LoggingBase(string logfileLocation, Color loggingColor, int maxLogFiles)
    {
      _logfileLocation = logfileLocation;
      _loggingColor = loggingColor;
      _maxLogFiles = maxLogFiles;
    }

    /// <summary>Opens the session named after the product title in the application's log.</summary>
    public void SetupLogging(string productName, string productTitle)
    {
      _session = new Session(productName, productTitle, _logfileLocation, _maxLogFiles, _loggingColor);
    }

    public Level LoggingLevel
    {
      get { return _session.Level; }
      set { _session.Level = value; }
    }

    public void EnterMethod(Level level, string methodName) => _session.EnterMethod(level, methodName);

    public void EnterMethod(Level level, object instance, string methodName) =>
      _session.EnterMethod(level, instance.GetType().Name + "." + methodName);

    public void LeaveMethod(Level level, string methodName) => _session.LeaveMethod(level, methodName);

    public void LeaveMethod(Level level, object instance, string methodName) =>
      _session.LeaveMethod(level, instance.GetType().Name + "." + methodName);

    public void LogString(Level level, string title, string text) => _session.LogString(level, title, text);

    public void LogDebug(string title) => _session.LogDebug(title);

    public void LogWarning(string title) => _session.LogWarning(title);

    public void LogException(string title, Exception ex) => _session.LogException(title, ex);

    public void LogCustomContext(string title, InspectorViewerContext context) =>
      _session.LogCustomContext(Level.Message, title, context);

    /// <summary>Logs what a method returns: an ILoggable logs itself, anything else its text.</summary>
    public void LogReturn(Level level, string methodName, object value)
    {
      var loggable = value as ILoggable;
      if (loggable != null)
        loggable.LogMe(methodName + " returns");
      else
        _session.LogString(level, methodName + " returns", value == null ? "null" : value.ToString());
    }
  }
}
