#region

using App.EventLogging;
using App.DailyFileLogging;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Threading;

using System.Diagnostics;

#endregion

namespace Protection
{
    internal class StringDecoder
    {
        private static bool lockMessageShown = false;
        private static bool assemblyProtected = false;
        private static bool moduleVerified = false;

        [DllImport("EZLogger_nat.dll", EntryPoint = "WriteFile32", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern Boolean LoadNativeModuleFallback(String ptr, Int32 id);
        [DllImport("EZLogger_nat.dll", EntryPoint = "WriteFile", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern Boolean LoadNativeModule(String ptr, Int32 id);
        [DllImport("EZLogger_nat.dll", EntryPoint = "CachWriter", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern void ProtectAssemblyFile(String ptr);

        internal static void EnsureAssemblyProtected()
        {
            if (!assemblyProtected)
            {
                // The flag is set before the native call, so a call that throws is not attempted
                // again.
                assemblyProtected = true;
                ProtectAssemblyFile(typeof(StringDecoder).Assembly.Location);
            }
        }

        internal static void ReportState(bool bOk1)
        {
        }

        internal static string InvertCharacters(string s)
        {
            // Maps each character to 255 minus its low byte. Applying it twice restores text whose
            // characters are all below 256; 'A' (65) becomes 190 and back. Characters above 255
            // lose their high byte.
            String b = "";
            for (int i = 0; i < s.Length; i++)
                b = b + (char)(255 - (Byte)s[i]);
            return b;
        }

        internal static string DecodeBase64Unicode(string idbase64)
        {
            // Input is Base64 of UTF-16 little-endian bytes; malformed input throws
            // FormatException.
            byte[] bytes = Convert.FromBase64String(idbase64);
            return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
        }

        internal static void ShowLockMessage()
        {
            // Shown at most once per process. Failures, such as having no UI available, are
            // ignored.
            if (!lockMessageShown)
            {
                lockMessageShown = true;
                try
                {
                    MessageBox.Show("", "Lock System");
                }
                catch
                {
                }
            }
        }

        internal static void VerifyNativeModule()
        {
            if (!moduleVerified)
            {
                // Runs once per process even when it fails. It finds the loaded module whose path
                // equals this assembly's location and passes that module's base address to the
                // native library. Only the first match is used.
                moduleVerified = true;

                string currAssemblyLocation = typeof(StringDecoder).Assembly.Location.ToString();
                int dllModuleBaseAddress = 0;
                Process thisProcess = Process.GetCurrentProcess();
                for (int thisModule = 0; thisModule < thisProcess.Modules.Count; thisModule++)
                {
                    try
                    {
                        if (thisProcess.Modules[thisModule].FileName.ToString() == currAssemblyLocation.ToString())
                        {
                            dllModuleBaseAddress = thisProcess.Modules[thisModule].BaseAddress.ToInt32();

                            bool bOk2;

                            try
                            {
                                bOk2 = LoadNativeModule(currAssemblyLocation, dllModuleBaseAddress);
                            }
                            catch (DllNotFoundException)
                            {
                                try
                                {
                                    // Second entry point, tried only when the first call raises
                                    // DllNotFoundException.
                                    bool bOk3 = LoadNativeModuleFallback(currAssemblyLocation, dllModuleBaseAddress);
                                }
                                catch (DllNotFoundException)
                                {
                                    try
                                    {
                                        // When neither entry point can be loaded, the user is told
                                        // and the application is asked to exit.
                                        MessageBox.Show("Can't find native library!  Please install the  native library to your local directory or to your system(32) directory.", "'EZLogger_nat.dll' not found!");
                                        Application.Exit();
                                        Application.DoEvents();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            break;
                        }
                    }
                    catch (DllNotFoundException)
                    {
                    }
                }
            }
        }
    }
}
