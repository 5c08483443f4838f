/*
 * Sends published data to every registered client callback and keeps data that no client received.
 * The thread entry point casts the payload to a string and passes it on; the string overload walks
 * Callbacks under its lock, removes clients whose send throws, and caches the data unless it is a
 * heartbeat when no client got it. Any successful send also drains the cache to that same client.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Linq;
using Gurock.SmartInspect;
using SBIService.Extensions;
using SBIService.Utilities;

namespace SBIService
{
  static class SBIDataUpdate
  {
    /// <summary>
    /// One cache shared by all sends; items leave only when a client receives them or when the
    /// cache's timer drops entries older than an hour.
    /// </summary>
    private static readonly SBIDataCache DataCache = new SBIDataCache();

    /// <summary>
    /// Holds all currently connected clients.
    /// </summary>
    internal static Dictionary<Guid, IClientCallback> Callbacks = new Dictionary<Guid, IClientCallback>();

    /// <summary>
    /// Dispatches data to all connected clients.
    /// </summary>
    internal static void SendUpdateToClients(object info)
    {
      Utilities.Logging.Log.EnterMethod(Level.Debug, "SendUpdateToClients");
      try
      {
        // The cast throws if the thread was started with a non-string, and the finally still
        // closes the log scope.
        var data = (string) info;
        SendUpdateToClients(data);
      }
      finally
      {
        Utilities.Logging.Log.LeaveMethod(Level.Debug, "SendUpdateToClients");
      }
    }

    private static void SendUpdateToClients(string data)
    {
      var strMethodName = $"SendUpdateToClients(data length:={data.Length})";
      Utilities.Logging.Log.EnterMethod(Level.Debug, strMethodName);

      // Failed clients are collected and removed after the loop, because removing from Callbacks
      // while enumerating it would invalidate the enumerator.
      List<Guid> errantClients = null;
      var clientAlerted = false;
      try
      {
        // Held for the whole dispatch, so code that also locks Callbacks waits until every client
        // has been tried.
        lock (Callbacks)
        {
          if (Callbacks.Count > 0)
          {
            Utilities.Logging.Log.LogDebug($"There are currently [{Callbacks.Count}] subscribers.");
            foreach ( var clientCallback in Callbacks)
            {
              try
              {
                // A success here also flushes the cached backlog to this client, so the first
                // reachable client after an outage receives it.
                SendUpdateToSingleClient(clientCallback, data);
                clientAlerted = true;
              }
              catch (CommunicationObjectAbortedException ex)
              {
                if (errantClients == null) errantClients = new List<Guid>();
                errantClients.Add(clientCallback.Key);
                Utilities.Logging.Log.LogException($"Error in {strMethodName} [CommunicationObjectAbortedException]", ex);
              }
              catch (Exception ex)
              {
                if (errantClients == null) errantClients = new List<Guid>();
                errantClients.Add(clientCallback.Key);
                Utilities.Logging.Log.LogException($"Error in {strMethodName} [for each]", ex);
              }
            }
            if (errantClients != null)
            {
              foreach (var errantGuid in errantClients)
              {
                Utilities.Logging.Log.LogWarning(string.Format("Removing errant callback [{0}]", errantGuid ));
                Callbacks.Remove(errantGuid);
              }
            }
          }
          else
          {
            Utilities.Logging.Log.LogDebug("There aren't any clients to publish data to.");
          }

          // Example: with two subscribers that both throw, both are removed and the data is
          // cached; if either succeeds, nothing is cached.
          if (!clientAlerted)
          {
            // Check to see if it's a heartbeat message, if so, discard and don't cache.
            try
            {
              // Data that is not well-formed XML throws here and is logged but never cached.
              var element = XElement.Parse(data);
              // Only a root element named sbiHeartbeat with no namespace is discarded.
              if (element.Name != "sbiHeartbeat")
              {
                Utilities.Logging.Log.LogWarning("Caching data because no clients available");
                DataCache.Enqueue(data);
              }
            }
            catch (Exception ex)
            {
              Utilities.Logging.Log.LogException(string.Format("Error checking if heartbeat."), ex);
            }


          }
        }
      }
      catch (Exception ex)
      {
        Utilities.Logging.Log.LogException(string.Format("Error in {0}", strMethodName), ex);
      }
      finally
      {
        Utilities.Logging.Log.LeaveMethod(Level.Debug, strMethodName);
      }
    }

    /// <summary>
    /// Sends the update to one client.
    /// </summary>
    /// <param name="clientCallback">The client callback.</param>
    /// <param name="data">The data.</param>
    internal static void SendUpdateToSingleClient(KeyValuePair<Guid, IClientCallback> clientCallback, string data)
    {
      var strMethodName = $"SendUpdateToSingleClient({clientCallback.Key})";
      Utilities.Logging.Log.EnterMethod(Level.Debug, strMethodName);

      try
      {
        Utilities.Logging.Log.LogString(Level.Debug,
            $"Data being sent to client[{clientCallback.Key}]. Data length := {data.Length} bytes", data);

        var client = clientCallback.Value;
        // The new data goes out first, so the client receives it before any older cached items.
        client.DataUpdate(data);
        if (DataCache.Count > 0)
        {
          while (DataCache.Count > 0)
          {
            // Peek, send, then dequeue, so an item whose send throws stays cached and the
            // exception marks this client as errant in the caller.
            var nextData = DataCache.Peek();
            Utilities.Logging.Log.LogString(Level.Debug,
              $"Data being sent to client[{clientCallback.Key}]. Data length := {nextData.Length} bytes", nextData);
            client.DataUpdate(nextData);
            DataCache.Dequeue();
          }
        }

      }
      finally
      {
        Utilities.Logging.Log.LeaveMethod(Level.Debug, strMethodName);
      }
    }


    /// <summary>
    /// Sends the failed registration to client.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="data">The data.</param>
    internal static void SendFailedRegistrationToClient(IClientCallback client, string data)
    {
      var strMethodName = @"SendRegistrationToClient";
      Utilities.Logging.Log.EnterMethod(Level.Debug, strMethodName);

      try
      {
        Utilities.Logging.Log.LogString(Level.Debug,
          $"Data being sent to client. Data length := {data.Length} bytes", data);
        // Failures here are only logged; neither Callbacks nor the cache is changed.
        client.DataUpdate(data);

      }
      catch (CommunicationObjectAbortedException ex)
      {
        Utilities.Logging.Log.LogException(string.Format("Error in {0} [CommunicationObjectAbortedException]", strMethodName), ex);
      }
      catch (Exception ex)
      {
        Utilities.Logging.Log.LogException(string.Format("Error in {0}", strMethodName), ex);
      }
      finally
      {
        Utilities.Logging.Log.LeaveMethod(Level.Debug, strMethodName);
      }
    }


  }
}
