/*
 * Declares two WCF contracts: one where clients register by license key and get pushes on
 * IClientCallback, and one that takes data to publish.
 */
using System;
using System.ServiceModel;

namespace SBIService
{
    [ServiceContract(CallbackContract = typeof (IClientCallback))]
    public interface ISBIServiceSubscriber
    {
        [OperationContract(IsOneWay = true)]
        void RegisterForUpdates(string licenseKey);

        /// <summary>
        /// Takes the Guid index from the registration status sent back to the client.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void UnregisterForUpdates(Guid index);
    }

    [ServiceContract]
    public interface ISBIServicePublisher
    {
        [OperationContract]
        void PublishData(string data);
    }
}
