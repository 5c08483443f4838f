// Stand-in for Gurock SmartInspect, a commercial logging library that no registry serves. It holds
// only what SBIService and its LoggingBase call, and writes each entry as a line of plain text to
// the session's log file (not the viewer's binary format).
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace Gurock.SmartInspect
{
  /// <summary>Log levels, lowest first; a session writes entries at or above its Level.</summary>
  public enum Level
  {
    Debug,
    Message,
    Warning,
    Error
  }

  /// <summary>Groups of key/value lines, logged as one entry.</summary>
  public class InspectorViewerContext : IDisposable
  {
    private readonly StringBuilder _data = new StringBuilder();

    public string ViewerData => _data.ToString();

    public void StartGroup(string group)
    {
      _data.AppendLine("[" + group + "]");
    }

    public void AppendKeyValue(string key, object value)
    {
      _data.AppendLine(key + " = " + value);
    }

    public void Dispose()
    {
      _data.Clear();
    }
  }

  /// <summary>
  /// One named log session writing to a file; on creation the older files move to
  /// file.1 .. file.(maxFiles - 1), the oldest beyond that is deleted, and a first line names the
  /// session and the colour the viewer would show it in.
  /// </summary>
  public class Session
  {
    private readonly object _sync = new object();
    private readonly string _appName;
    private readonly string _name;
    private readonly string _fileName;

    public Session(string appName, string name, string fileName, int maxFiles, Color color)
    {
      _appName = appName;
      _name = name;
      _fileName = fileName;
      Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
      for (var i = maxFiles - 1; i > 0; i--)
      {
        var source = i == 1 ? fileName : fileName + "." + (i - 1);
        var target = fileName + "." + i;
        if (File.Exists(target)) File.Delete(target);
        if (File.Exists(source)) File.Move(source, target);
      }
      Write(Level.Message, "Session started, colour " + ColorTranslator.ToHtml(color), null);
    }

    public Level Level { get; set; } = Level.Debug;

    public void EnterMethod(Level level, string methodName) => Write(level, "Enter " + methodName, null);

    public void LeaveMethod(Level level, string methodName) => Write(level, "Leave " + methodName, null);

    public void LogString(Level level, string title, string text) => Write(level, title, text);

    public void LogDebug(string title) => Write(Level.Debug, title, null);

    public void LogWarning(string title) => Write(Level.Warning, title, null);

    public void LogException(string title, Exception ex) => Write(Level.Error, title, ex.ToString());

    public void LogCustomContext(Level level, string title, InspectorViewerContext context) =>
      Write(level, title, context.ViewerData);

    private void Write(Level level, string title, string detail)
    {
      if (level < Level) return;
      var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}\t{level}\t{_appName}/{_name}\t{title}{Environment.NewLine}";
      if (!string.IsNullOrEmpty(detail)) line += detail.TrimEnd() + Environment.NewLine;
      lock (_sync)
      {
        File.AppendAllText(_fileName, line);
      }
    }
  }
}
