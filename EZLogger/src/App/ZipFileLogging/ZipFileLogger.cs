/*
 * Appends log lines to a single text file beside the executing assembly and archives it into a zip
 * file of the same name when it grows too large. Each Log call, under a lock on the instance,
 * applies the base code filters, trims the zip by deleting its first entries if it exceeds
 * MaxZipKilobytes, moves an oversized log file to a timestamped backup and adds that to the zip,
 * then appends the new line. Zip work uses the Chilkat Zip component, and its errors are saved to
 * an error file beside the assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Reflection;
using Chilkat;

namespace App.ZipFileLogging
{
    class ZipFileLogger : Filters.LogTarget
    {
        public static string FileLogKind = "fileLog";

        private string assemblyPath, logFilePath, zipFilePath, errorFilePath;
        private string unlockCode = "CHILKAT_UNLOCK_CODE";

        private string logFileName;
        private int maxLogKilobytes;
        private int maxZipKilobytes;

        /// <summary>
        /// Sizes are given in kilobytes as strings and parsed here; all three paths sit in the
        /// folder of the executing assembly. Example: a fileName of app.log gives app.log and
        /// app.zip there.
        /// </summary>
        public ZipFileLogger(string name, string fileName, string maxLogSize, string maxZipSize, Array includeCodes, Array excludeCodes)
            : base(name, includeCodes, excludeCodes)
        {
            logFileName = fileName;
            maxLogKilobytes = int.Parse(maxLogSize);
            maxZipKilobytes = int.Parse(maxZipSize);

            this.assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            this.logFilePath = Path.Combine(Path.GetDirectoryName(assemblyPath), fileName);
            this.zipFilePath = Path.Combine(Path.GetDirectoryName(assemblyPath), Path.ChangeExtension(fileName, ".zip"));
            this.errorFilePath = Path.Combine(Path.GetDirectoryName(assemblyPath), "error.xml");
        }

        public string LogFileName { get { return logFileName; } }

        public int MaxLogKilobytes { get { return maxLogKilobytes; } }

        public int MaxZipKilobytes { get { return maxZipKilobytes; } }

        public override void Log(string code, string category, string message, EventLogEntryType entryType)
        {
            Log(code, category, message, entryType, String.Empty);
        }

        public override void Log(string code, string category, string message, EventLogEntryType entryType, string details)
        {
            lock (this)
            {
                if (MatchInclusiveCodeFilter(code) && !MatchExclusiveCodeFilter(code))
                {
                    // The zip is checked before the log file, so an oversized archive is trimmed
                    // before another backup is added to it. Example: MaxZipKilobytes 2048 trims
                    // once the zip passes 2097152 bytes.
                    FileInfo file = new FileInfo(zipFilePath);

                    if (file.Exists && file.Length > (1024 * MaxZipKilobytes))
                    {
                        DateTime start = DateTime.Now;
                        ShrinkZip();
                        // The time each archive step took is printed to the console.
                        Console.WriteLine(StringDecoder.AGQ47WDi("WgBpAHAAUwBoAHIAaQBuAGsAIAB0AG8AbwBrADoAIAB7ADAAfQA="), DateTime.Now - start);
                    }

                    file = new FileInfo(logFilePath);

                    // Once the log file passes its limit it is moved away, so the line appended
                    // below starts a new file.
                    if (file.Exists && file.Length > (1024 * MaxLogKilobytes))
                    {
                        DateTime start = DateTime.Now;
                        ZipLogFile();
                        Console.WriteLine(StringDecoder.AGQ47WDi("WgBpAHAAIAB0AG8AbwBrADoAIAB7ADAAfQA="), DateTime.Now - start);
                    }

                    // The line holds a timestamp, the code, the category between two fixed pieces,
                    // the details and the message.
                    AppendLine(string.Format(StringDecoder.AGQ47WDi("ewAwAH0AIABbAHsAMQB9AF0AIAB7ADIAfQB7ADMAfQB7ADQAfQAgAHsANQB9AHsANgB9AA=="), DateTime.Now.ToString(StringDecoder.AGQ47WDi("eQB5AHkAeQAvAE0ATQAvAGQAZAAgAEgASAA6AG0AbQA6AHMAcwAgAGYAZgBmAA==")), code
                        , StringDecoder.AGQ47WDi("ewA=")
                        , category
                        , StringDecoder.AGQ47WDi("fQA=")
                        , details
                        , message));
                }
            }
        }

        public override void Log(string code, string category, string message)
        {
            Log(code, category, message, EventLogEntryType.Information);
        }

        private void ShrinkZip()
        {
            Zip zip = new Zip();
            zip.UnlockComponent(unlockCode);

            zip.OpenZip(zipFilePath);

            FileInfo file = new FileInfo(zipFilePath);

            // Each pass removes the first entry and rewrites the archive, then measures the file
            // again; the loop ends when the size is at or under the limit or no entries remain.
            while (file.Exists && file.Length > (1024 * MaxZipKilobytes))
            {
                if (zip.FileCount > 0)
                {
                    zip.DeleteEntry(zip.FirstEntry());
                }

                if (zip.FileCount > 0)
                {
                    zip.WriteZip();
                }
                else
                {
                    // With no entries left the size cannot drop further, so the loop stops after
                    // this write.
                    zip.WriteZip();
                    break;
                }

                // A new FileInfo is made because an existing one keeps the length it read earlier.
                file = new FileInfo(zipFilePath);
            }

            zip.CloseZip();

            return;
        }

        private void ZipLogFile()
        {
            // The backup name is built from the current time plus a fixed extension, in the
            // assembly's folder.
            string backupPath = System.IO.Path.Combine(Path.GetDirectoryName(assemblyPath), System.DateTime.Now.ToString(StringDecoder.AGQ47WDi("eQB5AHkAeQBNAE0AZABkAEgASABtAG0AcwBzAGYAZgBmAA=="))) + StringDecoder.AGQ47WDi("LgBiAGEAawA=");
            // Moving the log out means AppendLine creates a new file on its next write.
            File.Move(logFilePath, backupPath);

            Zip zip = new Zip();
            zip.UnlockComponent(unlockCode);

            // An existing archive is opened so new backups are added to it; otherwise a new one is
            // created at zipFilePath.
            if (File.Exists(zipFilePath))
            {
                zip.OpenZip(zipFilePath);
            }
            else
            {
                zip.NewZip(zipFilePath);
            }

            // Failures are saved to the error file and processing continues; the renamed file is
            // deleted only once it is archived, so a failure leaves it beside the log.
            bool appended = zip.AppendFiles(backupPath, true);
            if (appended == false)
            {
                zip.SaveLastError(errorFilePath);
            }

            if (zip.WriteZipAndClose() == false)
            {
                zip.SaveLastError(errorFilePath);
            }
            else if (appended)
            {
                File.Delete(backupPath);
            }
        }

        /// <summary>
        /// The file is opened in append mode for each line and closed in the finally block, so it
        /// is not held open between calls when Log measures and moves it. Encoding.ASCII writes
        /// characters outside ASCII as question marks.
        /// </summary>
        private void AppendLine(string line)
        {
            StreamWriter writer = new StreamWriter(logFilePath, true, Encoding.ASCII, 10);
            try
            {
                writer.WriteLine(line);
            }
            finally
            {
                writer.Close();
            }
        }
    }
}
