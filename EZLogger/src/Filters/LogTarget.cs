using System;
using System.Diagnostics;

namespace Filters
{
    /// <summary>
    /// Base of the log targets: a named target with include and exclude code lists, which each
    /// target checks before it writes.
    /// </summary>
    public abstract class LogTarget : IDisposable
    {
        private readonly string name;
        private readonly Array includeCodes;
        private readonly Array excludeCodes;

        protected LogTarget(string name, Array includeCodes, Array excludeCodes)
        {
            this.name = name;
            this.includeCodes = includeCodes;
            this.excludeCodes = excludeCodes;
        }

        /// <summary>True when there are no include codes or the code is among them.</summary>
        public bool MatchInclusiveCodeFilter(string code)
        {
            return includeCodes == null || includeCodes.Length == 0 || Array.IndexOf(includeCodes, code) >= 0;
        }

        /// <summary>True when the code is among the exclude codes.</summary>
        public bool MatchExclusiveCodeFilter(string code)
        {
            return excludeCodes != null && Array.IndexOf(excludeCodes, code) >= 0;
        }

        public virtual void Log(string code, string category, string message)
        {
            Log(code, category, message, EventLogEntryType.Information);
        }

        public abstract void Log(string code, string category, string message, EventLogEntryType entryType);

        public virtual void Log(string code, string category, string message, EventLogEntryType entryType, string details)
        {
            Log(code, category, message, entryType);
        }

        /// <summary>Releases what the target holds; Dispose calls it.</summary>
        public virtual void DisposeMe()
        {
        }

        public void Dispose()
        {
            DisposeMe();
        }
    }
}
