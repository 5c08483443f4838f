#region

using System;
using System.Threading;
using System.Data;
using App.EventLogging;
using App.DailyFileLogging;
using EZLogger;
using System.Text;
using System.Collections.Specialized;
using Protection;
using EZWebserviceWrapper;
using System.Diagnostics;
using Appenders;
using Filters;

#endregion

namespace WebLogging
{
    /// <summary>
    /// Summary description for DatabaseLogTarget.
    /// </summary>
    internal class DatabaseLogTarget : LogTarget
    {
        #region Static fields

        /// <summary>
        /// Queue cap enforced after each send in ProcessQueue.
        /// </summary>
        private const int MAX_COUNT = 50;
        private readonly Thread workerThread;
        /// <summary>
        /// Send failures go to this separate daily file, not through Logger, which could route them
        /// back into this queue.
        /// </summary>
        private readonly DailyFileLogger errorLog = new DailyFileLogger("logWeb errors", "logs", "webLog", ".log", "14", "false", null, null, "10485750");
        public static string DefaultLogName = "webLog";
        private bool stopRequested = false;
        private string serviceUrl;
        private string webMethodName;
        private readonly ManualResetEvent stoppedEvent = new ManualResetEvent(false);
        private StringCollection pendingMessages = new StringCollection();

        #endregion

        #region Constructors

        public DatabaseLogTarget(string name, string url, string command, Array includeCodes, Array excludeCodes) : base(name, includeCodes, excludeCodes)
        {
            ServiceUrl = url;
            WebMethodName = command;
            // The worker runs from construction until DisposeMe stops it.
            workerThread = new Thread(ProcessQueue);
            workerThread.Start();
        }

        #endregion

        #region Properties

        public string ServiceUrl
        {
            get { return this.serviceUrl; }
            private set { this.serviceUrl = value; }
        }

        public string WebMethodName
        {
            get { return webMethodName; }
            private set { webMethodName = value; }
        }

        #endregion

        #region Public methods

        public override void DisposeMe()
        {
            // Blocks until the worker ends its current pass and sets stoppedEvent. With an empty
            // queue, that is about one 500 ms sleep.
            stopRequested = true;
            if (stoppedEvent != null)
            {
                WaitHandle[] handles = new WaitHandle[1];
                handles[0] = stoppedEvent;
                WaitHandle.WaitAll(handles);
            }
        }

        public override void Log(string source, string msg1, string msg2)
        {
            Log(source, msg1, msg2, EventLogEntryType.Information);
        }

        public override void Log(string source, string msg1, string msg2, EventLogEntryType type)
        {
            // Only msg2 is queued; source, msg1 and type are not kept.
            Enqueue(msg2);
        }

        private void Enqueue(string value)
        {
            lock (pendingMessages)
            {
                pendingMessages.Add(value);
            }
        }

        #endregion

        #region Private Methods

        private void ProcessQueue()
        {
            var command = new WebServiceCommand(ServiceUrl, WebMethodName, 60, 60, false);
            // One parameter object is reused for every send; only its Value changes.
            var parameter = new WSDBParameter();
            parameter.Name = StringDecoder.DecodeBase64Unicode("QABMAG8AZwBNAGUAcwBzAGEAZwBlAA==");
            parameter.Type = StringDecoder.DecodeBase64Unicode("cwB0AHIAaQBuAGcA");
            parameter.Direction = ParameterDirection.Input;
            command.Parameters.Add(parameter);
            do
            {
                try
                {
                    if (pendingMessages.Count > 0)
                    {
                        var value = pendingMessages[0];
                        // ASCII encoding turns any character outside 0–127 into '?' before the
                        // Base64 step.
                        var encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(value));
                        try
                        {
                            parameter.Value = encoded;
                            command.InitializeWSDataSet();
                            command.Execute();
                        }
                        catch (Exception e)
                        {
                            errorLog.Log(Logger.CODE_DEFAULT_ERROR, StringDecoder.DecodeBase64Unicode("RQBaAEwAbwBnAGcAZQByAA=="), string.Format(StringDecoder.DecodeBase64Unicode("TQBlAHMAcwBhAGcAZQAgAG4AbwB0ACAAcwBlAG4AdAA6ACAAewAwAH0ALAAgAHsAMQB9AA=="), value, e.Message));
                            // A failed message is logged and still removed below, so it is never
                            // resent. The command is rebuilt after a short pause.
                            Thread.Sleep(500);
                            command = new WebServiceCommand(ServiceUrl, WebMethodName, 60, 60);
                            command.Parameters.Add(parameter);
                        }
                        lock (pendingMessages)
                        {
                            // The head is removed after the send attempt. Trimming then drops the
                            // newest entries until fewer than MAX_COUNT remain. With 60 queued,
                            // one send leaves 59, and ten logged removals leave 49.
                            pendingMessages.RemoveAt(0);
                            while (pendingMessages.Count >= MAX_COUNT)
                            {
                                errorLog.Log(Logger.CODE_DEFAULT_WARNING, StringDecoder.DecodeBase64Unicode("RQBaAEwAbwBnAGcAZQByAA=="), string.Format(StringDecoder.DecodeBase64Unicode("QgB1AGYAZgBlAHIAIABvAHYAZQByAGYAbABvAHcAOgAgAHsAMAB9AA=="), pendingMessages.Count));
                                pendingMessages.RemoveAt(pendingMessages.Count - 1);
                            }
                        }
                    }
                    else
                    {
                        // Idle poll interval. It also bounds how long DisposeMe waits.
                        Thread.Sleep(500);
                    }
                }
                catch (Exception e)
                {
                    // Keeps the worker alive on any other error so the loop continues.
                    errorLog.Log(StringDecoder.DecodeBase64Unicode("RQBFADEAMAA="), StringDecoder.DecodeBase64Unicode("RQBaAEwAbwBnAGcAZQByAA=="), String.Format(StringDecoder.DecodeBase64Unicode("ewAwAH0A"), e.Message));
                }
            } while (!stopRequested);
            stoppedEvent.Set();
        }

        #endregion
    }
}
