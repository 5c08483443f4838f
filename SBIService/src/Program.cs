using System;
using System.ServiceModel;
using System.Threading;

namespace SBIService
{
  /// <summary>
  /// The host: opens the subscriber and the publisher service on the endpoints of its
  /// App.config, says where they listen, and runs until Ctrl+C.
  /// </summary>
  static class Program
  {
    static void Main()
    {
      var stopped = new ManualResetEvent(false);
      Console.CancelKeyPress += (sender, e) =>
      {
        e.Cancel = true;
        stopped.Set();
      };

      var hosts = new[] { new ServiceHost(typeof(SBIServiceSubscriber)), new ServiceHost(typeof(SBIServicePublisher)) };
      foreach (var host in hosts)
      {
        host.Open();
        foreach (var endpoint in host.Description.Endpoints)
          Console.WriteLine("{0} listening on {1}", endpoint.Contract.Name, endpoint.Address);
      }

      stopped.WaitOne();
      foreach (var host in hosts)
        host.Close();
    }
  }
}
