/*
 * Defines the one-way callback through which the service pushes string data back to each
 * subscribed client.
 */
using System.ServiceModel;

namespace SBIService
{
    public interface IClientCallback
    {
        [OperationContract(IsOneWay = true)]
        void DataUpdate(string data);
    }
}
