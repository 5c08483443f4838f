/*
 * Receives published data at the service endpoint and hands it to SBIDataUpdate on a new thread
 * for delivery to subscribers. The service runs as one instance with single concurrency, so
 * PublishData calls are serialized, but each call returns after starting its thread, before any
 * client is reached.
 */
#region Using

using System;
using System.ServiceModel;
using Gurock.SmartInspect;
using SBIService.Extensions;
using SBIService.Utilities;

#endregion

namespace SBIService
{
  /// <summary>
  /// SBIService Implementation
  /// </summary>
  [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
	public class SBIServicePublisher : ISBIServicePublisher
	{
    /// <summary>
    /// Initializes a new instance of the <see cref="SBIServicePublisher"/> class.
    /// </summary>
    public SBIServicePublisher()
    {
      Utilities.Logging.Log.LoggingLevel = Level.Debug;
    }

    /// <summary>
    /// Publishes the data.
    /// </summary>
    /// <param name="data">The data.</param>
    public void PublishData(string data)
    {
      var strMethodName = string.Format("PublishData(data length:={0})", data.Length);
      Utilities.Logging.Log.EnterMethod(Level.Debug, this, strMethodName);

      try
      {
        Utilities.Logging.Log.LogString(Level.Debug, "Published data", data);
        // A thread for each publish lets the caller return without waiting on slow clients; data
        // reaches the object-typed entry point.
        var threadSendUpdateToClients = new System.Threading.Thread(SBIDataUpdate.SendUpdateToClients);
        threadSendUpdateToClients.Start(data);        
      }
      catch (Exception ex)
      {
        Utilities.Logging.Log.LogException(string.Format("Error in {0}", strMethodName), ex);
      }
      finally
      {
        Utilities.Logging.Log.LeaveMethod(Level.Debug, this, strMethodName);
      }
    }

	}
}
