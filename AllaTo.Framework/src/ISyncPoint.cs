/*
 * A workable step that reports the last attendance and transaction dates and cleanup readiness.
 */
namespace AllaTo.Framework
{
    using System;

    public interface ISyncPoint : IWorkable
    {
        bool DictionaryCleanupReady { get; }

        DateTime? LastAttendanceDate { get; }

        DateTime? LastTransDate { get; }
    }
}
