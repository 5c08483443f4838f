/*
 * Loads and initializes the companion native library AllaTo.Framework_nat for this assembly, and
 * offers two string helpers and a one-time message box. Each guarded entry point sets its static
 * flag before doing its work, so later calls return at once even if the first attempt threw.
 * InitializeNativeLibrary finds this assembly among the process's loaded modules and passes its
 * path and base address to the native side. If that library is missing, it tries a fallback
 * export.
 */
namespace Protection
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    internal class NativeGuard
    {
        /// <summary>
        /// Because each flag is set first, a failed attempt is never retried.
        /// </summary>
        private static bool lockMessageShown = false;
        private static bool nativeLoaded = false;
        private static bool nativeInitialized = false;
        /// <summary>
        /// Called only when InitializeNative throws DllNotFoundException.
        /// </summary>
        [DllImport("AllaTo.Framework_nat", EntryPoint = "AAa5oXEOaaoN5YdPMl")]
        public static extern bool InitializeNativeFallback(string path, int baseAddress);
        [DllImport("AllaTo.Framework_nat", EntryPoint = "bx")]
        public static extern bool InitializeNative(string path, int baseAddress);
        [DllImport("AllaTo.Framework_nat", EntryPoint = "bz")]
        public static extern void LoadNative(string path);

        internal static void EnsureNativeLoaded()
        {
            if (!nativeLoaded)
            {
                nativeLoaded = true;
                // Hands the native side this assembly's own file path.
                LoadNative(typeof(Protection.NativeGuard).Assembly.Location);
            }
        }

        internal static void Reserved(bool value)
        {
        }

        internal static string InvertString(string value)
        {
            string text = "";
            for (int i = 0; i < value.Length; i++)
            {
                // Each char becomes 255 minus its low byte, so 'A' (65) becomes char 190. Applying
                // the method twice restores any char below 256.
                text = text + ((char)(255 - ((byte)value[i]))).ToString();
            }
            return text;
        }

        internal static string DecodeBase64Unicode(string value)
        {
            // The input must be Base64 of UTF-16 little-endian bytes, and FromBase64String throws
            // FormatException on malformed input.
            byte[] bytes = Convert.FromBase64String(value);
            string text = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
            return text;
        }

        internal static void ShowLockMessage()
        {
            if (!lockMessageShown)
            {
                lockMessageShown = true;
                // Any exception from the dialog is swallowed, and the set flag keeps it from being
                // shown again.
                try
                {
                    MessageBox.Show("", "Lock System");
                }
                catch
                {
                }
            }
        }

        internal static void InitializeNativeLibrary()
        {
            if (!nativeInitialized)
            {
                nativeInitialized = true;
                string text = typeof(Protection.NativeGuard).Assembly.Location.ToString();
                int baseAddress = 0;
                Process currentProcess = Process.GetCurrentProcess();
                // The scan compares each module's file name to this assembly's path with an
                // ordinal, case-sensitive check. If no module matches, no native initialization
                // runs.
                for (int i = 0; i < currentProcess.Modules.Count; i++)
                {
                    try
                    {
                        if (currentProcess.Modules[i].FileName.ToString() == text.ToString())
                        {
                            baseAddress = currentProcess.Modules[i].BaseAddress.ToInt32();
                            bool flag;
                            try
                            {
                                flag = InitializeNative(text, baseAddress);
                            }
                            catch (DllNotFoundException)
                            {
                                // When the library for the primary export cannot be found, this
                                // tries the fallback export with the same path and base address.
                                try
                                {
                                    bool flag2 = InitializeNativeFallback(text, baseAddress);
                                }
                                catch (DllNotFoundException)
                                {
                                    try
                                    {
                                        // When both exports fail to load, the code tells the user
                                        // and asks the WinForms application to exit, and DoEvents
                                        // lets pending messages run.
                                        MessageBox.Show("Can't find native library!  Please install the  native library to your local directory or to your system(32) directory.", "'AllaTo.Framework_nat.dll' not found!");
                                        Application.Exit();
                                        Application.DoEvents();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // Stops at the first matching module, whatever the outcome.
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
