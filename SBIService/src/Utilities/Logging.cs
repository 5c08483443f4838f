/*
 * Supplies the process-wide logger: a lazily created singleton with this service's log path,
 * colour and file count, set up with the product name and title from the assembly attributes.
 */
using System;
using System.Drawing;
using System.IO;
using SBIService;
using SOLLAZA.Configuration;
using SOLLAZA.Utilities;

namespace SBIService.Utilities
{
  sealed class Logging : LoggingBase
  {
    #region Private Constructor

    Logging() : base(MyLogfileLocation, MyLoggingColor, MyMaxLogFiles) { }

    #endregion

    #region Logging Instance

    static readonly object SyncRoot = new Object();
    /// <summary>
    /// Works despite coming before MyLogFilename, because that is a const fixed at compile time.
    /// </summary>
    static readonly string MyLogfileLocation = Path.Combine(CommonSettings.LogfileFolder, MyLogFilename);
    private const string MyLogFilename = "SOLLAZA.SBIService.sil";
    static readonly Color MyLoggingColor = CommonSettings.DefaultLoggingColors.SBIService;
    static readonly int MyMaxLogFiles = 4; // 4 log files max
    static volatile Logging _instance;
    public static Logging Log
    {
      get
      {
        // Support multithreaded applications through "Double checked locking" pattern which (unfortunately) doesn't work in C++ and Java
        if (_instance == null)
        {
          // Double-checked locking: the volatile field plus the second null check under SyncRoot
          // create only one instance when threads race.
          lock (SyncRoot)
          {
            if (_instance == null)
            {
              _instance = new Logging();
              _instance.SetupLogging(MyAssemblyInfo.ProductName, MyAssemblyInfo.ProductTitle);
            }
          }
        }
        return _instance;
      }
    }
    #endregion

  }
}
