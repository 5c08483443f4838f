/*
 * Hosts the subscriber side of the service as one shared instance. RegisterForUpdates checks a
 * license key. A valid key adds the caller's callback channel to the shared
 * SBIDataUpdate.Callbacks table under the status index and sends the status to it. An invalid key
 * only gets a failure reply. A timer started in the constructor hands an XML heartbeat to
 * SBIDataUpdate.SendUpdateToClients every five minutes. UnregisterForUpdates drops an entry by its
 * index, and each operation logs and swallows its exceptions.
 */
using System;
using System.Reflection;
using System.Xml.Linq;
using System.Timers;
using System.ServiceModel;
using Gurock.SmartInspect;
using SBIService.Extensions;
using static SBIService.Utilities.Logging;
using SOLLAZA.Utilities;

namespace SBIService
{
    /// <summary>
    /// With InstanceContextMode.Single every client shares this object and its _license field;
    /// Reentrant lets the instance call back to clients while an operation is running.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant, InstanceContextMode = InstanceContextMode.Single)]
    public class SBIServiceSubscriber: ISBIServiceSubscriber
    {
        private const double HeartbeatInterval = 300000.0; // 5 minutes
        /// <summary>
        /// Holds the license from the latest RegisterForUpdates call and is overwritten by each new
        /// registration.
        /// </summary>
        private SBILicense _license;
        private readonly Timer _timHeartbeat;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SBIServiceSubscriber()
        {
            Log.LoggingLevel = Level.Debug;

            // Setup the heartbeat timer
            _timHeartbeat = new Timer(HeartbeatInterval);
            _timHeartbeat.Elapsed += HeartbeatElapsed;
            // AutoReset keeps its default of true, so the first heartbeat comes one full interval
            // after construction and then repeats.
            _timHeartbeat.Enabled = true;
        }

        /// <summary>
        /// This method sends a heartbeat message to all connected clients.
        /// This should help the clients sense/detect when the server may have gone down.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Parameters sent in</param>
        static void HeartbeatElapsed(object sender, ElapsedEventArgs e)
        {
            Log.EnterMethod(Level.Debug, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The heartbeat XML has an sbiHeartbeat element with a comment and the server's
                // local time, formatted in the current culture.
                var serverResp = new XElement("sbiHeartbeat");

                // Data Notes
                serverResp.SetAttributeValue("comment", "Heartbeat from SBIServiceSubscriber");

                // Time of Day
                serverResp.SetAttributeValue("timeOfDay", DateTime.Now.ToString());

                // Send the response
                System.Threading.Thread newThread = new System.Threading.Thread(SBIDataUpdate.SendUpdateToClients);
                // Delivery runs on its own thread, so the Elapsed handler returns without waiting
                // for the clients; the thread gets the XML as a string.
                newThread.Start(serverResp.ToString());
            }
            catch (Exception ex)
            {
                Log.LogException(MethodInfo.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Log.LeaveMethod(Level.Debug, MethodInfo.GetCurrentMethod().Name);
            }
        }

        #region ISBIServiceSubscriber Members

        /// <summary>
        /// Register a client for updates
        /// </summary>
        /// <param name="licenseKey"></param>
        public void RegisterForUpdates(string licenseKey)
        {
            // The key shows as *** in the logged method name, so it is never written to the log.
            string methodName = string.Format("{0}({1})", MethodInfo.GetCurrentMethod().Name, "***");
            Log.EnterMethod(Level.Debug, this, methodName);
            try
            {
                // The channel is taken before validation so that both the success reply and the
                // failure reply reach this caller.
                IClientCallback callback = OperationContext.Current.GetCallbackChannel<IClientCallback>();

                _license = new SBILicense(licenseKey);
                var status = new SBIRegistrationStatus(_license);

                // Serialized once and used in both branches, so the client gets the same status
                // XML whether or not it registered.
                var strStatus = XMLHelper.SerializeObject<SBIRegistrationStatus>(status);
                if (status.IsValid)
                {
                    lock (SBIDataUpdate.Callbacks)
                    {
                        SBIDataUpdate.Callbacks.Add(status.Index, callback);
                        status.LogMe("Registered new client");
                    }
                    // Sent outside the lock, to the entry just stored under status.Index.
                    SBIDataUpdate.SendUpdateToSingleClient(SBIDataUpdate.Callbacks.GetEntry(status.Index), strStatus);
                }
                else
                {
                    status.LogMe("Failed to register");
                    // A rejected client is not added to Callbacks; its status goes straight to the
                    // channel it called on.
                    SBIDataUpdate.SendFailedRegistrationToClient(callback, strStatus);
                }
            }
            catch (Exception ex)
            {
                Log.LogException(string.Format("Error in {0}", methodName), ex);
            }
            finally
            {
                // Runs even after an exception and logs the shared license value.
                Log.LogReturn(Level.Debug, methodName, _license);
                Log.LeaveMethod(Level.Debug, this, methodName);
            }
        }

        /// <summary>
        /// Unregister the client for updates
        /// </summary>
        /// <param name="index">Index (ID) of the client</param>
        public void UnregisterForUpdates(Guid index)
        {
            string methodName = string.Format("{0}({1})", MethodInfo.GetCurrentMethod().Name, index);
            Log.EnterMethod(Level.Debug, this, methodName);
            try
            {
                // An index that is not registered is ignored.
                if (SBIDataUpdate.Callbacks.ContainsKey(index))
                {
                    SBIDataUpdate.Callbacks.Remove(index);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the one-way call gives the client no reply either
                // way.
                Log.LogException(string.Format("Error in {0}", methodName), ex);
            }
            finally
            {
                Log.LeaveMethod(Level.Debug, this, methodName);
            }
        }

        #endregion
    }
}
