/*
 * Binds to a companion native library through P/Invoke and runs one-time setup and verification
 * against it. InitializeNative and VerifyNativeModule are guarded by static flags, so each runs at
 * most once per process. VerifyNativeModule finds this assembly among the loaded modules and
 * passes its path and base address to a native check, trying a second export when the library is
 * missing. Two string helpers convert encoded text.
 */
using System;
using System.Text;

namespace NativeBinding
{
    class NativeLoader
    {


        /// <summary>
        /// Maps each character to 255 minus its low byte, so 'A' (65) becomes 190, and applying it
        /// twice restores text whose characters are all below 256. Characters above 255 lose their
        /// high byte and do not round-trip.
        /// </summary>
        internal static string InvertCharacters(string text)
        {
            string bl = "";
            for (int bm = 0; bm < text.Length; bm++)
            {
                bl += (char)(255 - (byte)text[bm]);
            }
            return bl;
        }

        /// <summary>
        /// The bytes are read as UTF-16 little-endian, so "QQA=" gives bytes 41 00 and the string
        /// "A". Malformed Base64 throws FormatException.
        /// </summary>
        internal static string DecodeBase64Unicode(string text)
        {
            byte[] bl = System.Convert.FromBase64String(text);
            string bm = System.Text.Encoding.Unicode.GetString(bl, 0, bl.Length);

            return bm;
        }

        internal static void SetVerbose(Boolean bs)
        {
        }

        private static Boolean be = false;

        private static Boolean bf = false;
        internal static void EnsureInitialized()
        {
            if (!bf)
            {
                // The flag is set before the native call, so if InitializeNative throws, later
                // calls do not retry it.
                bf = true;
                InitializeNative(typeof(NativeLoader).Assembly.Location);
            }

        }
        private static Boolean bg = false;
        internal static void ShowLockMessage()
        {
            if (!be)
            {
                // Set before showing, so the box appears at most once per process. Any failure to
                // show it is swallowed.
                be = true;
                try
                {
                    System.Windows.Forms.MessageBox.Show("", "Lock System");
                }
                catch { ;}
            }
        }

        [System.Runtime.InteropServices.DllImport("EZCompressEncryptFilter_nat.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint = "AAa5oX")]
        public static extern Boolean CheckModuleBaseFallback(String bimbb, int mdlBs);

        internal static void VerifyNativeModule()
        {
            if (!bg)
            {
                bg = true;
                String bli = typeof(NativeLoader).Assembly.Location.ToString();
                int mdlBs = 0;

                // Compares each module's file name with this assembly's path, and takes the base
                // address of the match as a 32-bit integer.
                System.Diagnostics.Process prcs = System.Diagnostics.Process.GetCurrentProcess();
                for (int bn = 0; bn < prcs.Modules.Count; bn++)
                {
                    try
                    {

                        if (prcs.Modules[bn].FileName.ToString() == bli.ToString())
                        {
                            mdlBs = prcs.Modules[bn].BaseAddress.ToInt32();
                            bool r;

                            try
                            {
                                r = CheckModuleBase(bli, mdlBs);
                            }
                            catch (System.DllNotFoundException)
                            {
                                // If the library is missing for the first entry point, the second
                                // export is tried. If that also fails, a message is shown and the
                                // Windows Forms application is told to exit.
                                try
                                {
                                    r = CheckModuleBaseFallback(bli, mdlBs);
                                }
                                catch (System.DllNotFoundException)
                                {
                                    try
                                    {
                                        System.Windows.Forms.MessageBox.Show("Can't find native library!  Please install the  native library to your local directory or to your system(32) directory.", "'EZCompressEncryptFilter_nat.dll' not found!");
                                        System.Windows.Forms.Application.Exit();
                                        System.Windows.Forms.Application.DoEvents();
                                    }
                                    catch { ;}
                                }
                            }
                            // Stops after the first matching module, whichever check ran.
                            break;
                        }
                    }
                    catch (System.DllNotFoundException)
                    {
                    }
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("EZCompressEncryptFilter_nat.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint = "FW14qAmjy3d")]
        public static extern void InitializeNative(string g2t);

        [System.Runtime.InteropServices.DllImport("EZCompressEncryptFilter_nat.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint = "BusyTheCPU4LaQEGvHk")]
        public static extern Boolean CheckModuleBase(String yws71yj1, int pfseopo9);
    }
}
