using System;
using System.Collections.Generic;
using System.Threading;
using Gurock.SmartInspect;

namespace SBIService.Utilities
{
  /// <summary>
  /// _times[i] is the enqueue time of the i-th item. Both queues must change together, always under
  /// lock(_times).
  /// </summary>
  internal class SBIDataCache: Queue<string> 
  {
    /// <summary>
    /// The timer fires every 5 minutes, so an entry can stay up to about 65 minutes before removal.
    /// </summary>
    private readonly Timer _cacheTimeout;
    private readonly Queue<DateTime> _times = new Queue<DateTime>();
    /// <summary>
    /// Entries older than one hour are dropped.
    /// </summary>
    private readonly TimeSpan _maxDuration = new TimeSpan(1, 0, 0);

    /// <summary>
    /// Initializes a new instance of the <see cref="SBIDataCache"/> class.
    /// </summary>
    internal SBIDataCache()
    {
      // Create a timer that triggers every 5 minutes or so.
      _cacheTimeout = new Timer(CacheTimeoutCallback, null, new TimeSpan(0,5,0), new TimeSpan(0,5,0));
    }


		/// <summary>
		/// Finalizes an instance of the <see cref="SBIDataCache"/> class.
		/// </summary>
    ~SBIDataCache()
    {
      if (_cacheTimeout != null) _cacheTimeout.Dispose();
    }

    /// <summary>
    /// Enqueues the specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    internal void Enqueue(string item)
    {
      lock (_times)
      {
        base.Enqueue(item);
        _times.Enqueue(DateTime.Now);
      }
    }

    /// <summary>
    /// Enqueue and Dequeue hide the base methods. Calls through a Queue&lt;string&gt; reference
    /// reach the base and leave _times out of step.
    /// </summary>
    internal string Dequeue()
    {
      string strDequeuedItem;
      lock (_times)
      {
        strDequeuedItem = base.Dequeue();
        _times.Dequeue();
      }
      return strDequeuedItem;
    }


    private void CacheTimeoutCallback(object state)
    {
      var blnInTime = true;

      // Count is read outside the lock only as a quick skip. The loop checks it again under the
      // lock.
      if (_times.Count > 0)
      {
        lock (_times)
        {
          // Peek
          while (blnInTime && _times.Count > 0)
          {
            var dteEnqueuedTime = _times.Peek();
            var dteSourceTime = dteEnqueuedTime.Add(_maxDuration);
            // An entry goes only when now is strictly later than its enqueue time plus one hour.
            // Older entries sit at the head, so the loop stops at the first fresh one.
            if (DateTime.Compare(DateTime.Now, dteSourceTime) > 0)
            {
              _times.Dequeue();
              var strNodeData = base.Dequeue();

              Logging.Log.LogString(Level.Debug, "Data removed from cache", strNodeData);
            }
            else
            {
              blnInTime = false;
            }
          }
        }
      }
    }
  }
}
