using System;
using System.Drawing;
using System.IO;

namespace SOLLAZA.Configuration
{
  /// <summary>Settings shared by the maker's programs.</summary>
  public static class CommonSettings
  {
    /// <summary>The folder of every program's log files: SOLLAZA/Logs under the user's local application data.</summary>
    public static string LogfileFolder
    {
      get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SOLLAZA", "Logs"); }
    }

    /// <summary>The colour each program's log session is shown in.</summary>
    public static class DefaultLoggingColors
    {
      public static readonly Color SBIService = Color.LightSteelBlue;
    }
  }
}
