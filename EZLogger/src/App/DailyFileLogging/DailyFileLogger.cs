/*
 * Writes log lines to one text file per day in a resolved directory and prunes the files there.
 * Each Log call runs under a lock on the instance. It drops the entry if the logger is disposed or
 * the day's file has passed MaxFileBytes, applies the base code filters, formats one line and
 * hands it to WriteToFile, which opens or rolls the file when the day of month changes. After
 * writing, at most about once a day, it counts files matching the prefix and deletes one if there
 * are more than MaxFileCount. DisposeMe closes the writer and makes later Log calls return at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Text;
using System.Web;

namespace App.DailyFileLogging
{
    class DailyFileLogger : Filters.LogTarget
    {
        /// <summary>
        /// Size is checked only on the Log calls where writeCount is 0, 100, 200 and so on, not on
        /// every write.
        /// </summary>
        private const int SizeCheckInterval = 100;
        public static string DailyLogKind = "fileLog2";

        private readonly string logDirectory;

        private bool disposed;
        private DateTime lastCleanup = DateTime.MinValue;
        /// <summary>
        /// currentDay starts at 0, which never equals a real day of month (1 to 31), so the first
        /// write always opens a file; writeCount counts Log calls that reach the size check since
        /// the file was last opened.
        /// </summary>
        private int currentDay, writeCount;
        /// <summary>
        /// Set once the day's file is over MaxFileBytes; it blocks every further entry until the
        /// day of month changes.
        /// </summary>
        private bool sizeLimitReached;
        private StreamWriter writer;

        private string fileSuffix, filePrefix, logDirectoryPath;
        private int maxFileCount;
        private bool useWebRoot;
        private long maxFileBytes;

        /// <summary>
        /// The numeric and boolean settings arrive as strings and are parsed here, so a malformed
        /// value throws from the constructor rather than at log time.
        /// </summary>
        public DailyFileLogger(string name, string directoryPath, string prefix, string suffix, string maxFiles, string webRoot, Array includeCodes, Array excludeCodes, string maxBytes) : base(name, includeCodes, excludeCodes)
        {
            this.LogDirectoryPath = directoryPath;
            this.FilePrefix = prefix;
            this.MaxFileCount = Int32.Parse(maxFiles);
            this.UseWebRoot = Boolean.Parse(webRoot);
            this.MaxFileBytes = Int64.Parse(maxBytes);

            FileSuffix = suffix;

            // A rooted path is used as given; a relative one is resolved against the web
            // application root when UseWebRoot is true, otherwise against the folder holding the
            // executing assembly.
            if (Path.IsPathRooted(LogDirectoryPath))
            {
                logDirectory = LogDirectoryPath;
            }
            else
            {
                if (this.UseWebRoot)
                {
                    logDirectory = HttpContext.Current.Server.MapPath(this.LogDirectoryPath);
                }

                else
                {
                    logDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), this.LogDirectoryPath);
                }
            }

            // Creating the directory up front lets WriteToFile open a file in it without checking.
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }
        }

        public string FileSuffix { get { return fileSuffix; } set { fileSuffix = value; } }
        public string FilePrefix { get { return filePrefix; } set { filePrefix = value; } }
        public string LogDirectoryPath { get { return logDirectoryPath; } set { logDirectoryPath = value; } }
        public int MaxFileCount { get { return maxFileCount; } set { maxFileCount = value; } }
        public bool UseWebRoot { get { return useWebRoot; } set { useWebRoot = value; } }
        public long MaxFileBytes { get { return maxFileBytes; } set { maxFileBytes = value; } }

        /// <summary>
        /// Takes the same lock as Log, so the writer is never closed in the middle of a write; the
        /// disposed flag then makes every later Log call return without reopening a file.
        /// </summary>
        public override void DisposeMe()
        {
            lock (this)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }

                disposed = true;
            }
        }

        public override void Log(string code, string category, string message, EventLogEntryType entryType)
        {
            Log(code, category, message, entryType, String.Empty);
        }

        public override void Log(string code, string category, string message, EventLogEntryType entryType, string details)
        {
            lock (this)
            {
                if (disposed)
                {
                    return;
                }

                // A new day of month clears the size limit, since WriteToFile will open a fresh
                // file for that day.
                if (currentDay != DateTime.Now.Day)
                {
                    sizeLimitReached = false;
                }

                if (sizeLimitReached)
                {
                    return;
                }

                // The postfix increment tests the old value, and the size is measured only while
                // the writer belongs to today. Example: with MaxFileBytes 1000000 and the file at
                // 1200000 bytes, the call whose writeCount is 100 sets the flag and returns; calls
                // between checks are still written past the limit.
                if (writeCount++ % SizeCheckInterval == 0)
                {
                    if (currentDay == DateTime.Now.Day && writer != null && writer.BaseStream.Length > MaxFileBytes)
                    {
                        sizeLimitReached = true;
                        return;
                    }
                }

                // Code filters run after the counters, so filtered-out calls still advance
                // writeCount.
                if (!MatchInclusiveCodeFilter(code) || MatchExclusiveCodeFilter(code))
                {
                    return;
                }

                // The line joins a timestamp, the code, the category, the details and the message,
                // with fixed separators between them.
                StringBuilder line = new StringBuilder();
                line.Append(DateTime.Now.ToString(StringDecoder.AGQ47WDi("eQB5AHkAeQAvAE0ATQAvAGQAZAAgAEgASAA6AG0AbQA6AHMAcwAgAGYAZgBmAA==")));
                line.Append(StringDecoder.AGQ47WDi("IABbAA=="));
                line.Append(code);
                line.Append(StringDecoder.AGQ47WDi("XQAgAA=="));
                line.Append(StringDecoder.AGQ47WDi("IAB7AA=="));
                line.Append(category);
                line.Append(StringDecoder.AGQ47WDi("fQAgAA=="));
                line.Append(details);
                line.Append(StringDecoder.AGQ47WDi("IAA="));
                line.Append(message);

                WriteToFile(line.ToString());

                // Cleanup runs on the first write and after that only once 23:59:59 has passed
                // since the last run.
                if (lastCleanup != DateTime.MinValue && DateTime.Now.Subtract(lastCleanup) <= new TimeSpan(23, 59, 59))
                {
                    return;
                }

                // If the directory is gone, cleanup is skipped without updating lastCleanup, so it
                // is tried again on the next call.
                if (!Directory.Exists(logDirectory))
                {
                    return;
                }

                string[] files = Directory.GetFiles(logDirectory, String.Format(StringDecoder.AGQ47WDi("ewAwAH0AewAxAH0A"), FilePrefix, StringDecoder.AGQ47WDi("KgA=")));

                // Only one file, the first in the order the comparer gives, is deleted per
                // cleanup. Example: MaxFileCount 30 with 33 matching files deletes one, leaving
                // 32, and the rest wait for later cleanups.
                if (files.Length > MaxFileCount)
                {
                    IComparer comparer = new AllaTo.Inputs.File.CompareFileByDate();
                    Array.Sort(files, comparer);

                    File.Delete(files[0]);
                }

                // lastCleanup advances whether or not a file was deleted.
                lastCleanup = DateTime.Now;
            }
        }

        public override void Log(string code, string category, string message)
        {
            Log(code, category, message, EventLogEntryType.Information);
        }

        /// <summary>
        /// Called only from Log while its lock is held, since it replaces the shared writer and
        /// resets the counters.
        /// </summary>
        private void WriteToFile(string text)
        {
            if (writer == null || currentDay != DateTime.Now.Day)
            {
                writeCount = 0;
                currentDay = DateTime.Now.Day;
                // Month and day are padded to two digits, so the name for 5 January 2024 ends in
                // 20240105 and no two dates share a name.
                StringBuilder path = new StringBuilder();

                path.Append(logDirectory);
                path.Append(StringDecoder.AGQ47WDi("XAA="));
                path.Append(FilePrefix);
                path.Append(DateTime.Now.Year);
                path.Append(DateTime.Now.Month.ToString("00"));
                path.Append(DateTime.Now.Day.ToString("00"));
                path.Append(FileSuffix);

                // The previous day's writer is closed before the new one replaces it.
                if (writer != null)
                {
                    writer.Close();
                }

                // OpenOrCreate followed by the seek to the end appends to a file that already
                // exists for the day, for example after a restart, instead of writing over its
                // start; the share flags let other processes read, write or delete it while it is
                // open.
                this.writer = new StreamWriter(new FileStream(path.ToString(), FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read | FileShare.Write | FileShare.Delete));
                // AutoFlush pushes each line to the stream at once, so BaseStream.Length in Log
                // reflects what has been written.
                this.writer.AutoFlush = true;

                writer.BaseStream.Seek(0, SeekOrigin.End);
            }

            writer.WriteLine(text);
        }
    }
}
