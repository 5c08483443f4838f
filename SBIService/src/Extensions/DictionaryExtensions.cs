/*
 * Builds a key/callback pair from a dictionary lookup; a missing key throws from the indexer.
 */
using System;
using System.Collections.Generic;

namespace SBIService.Extensions
{
  public static class DictionaryExtensions
  {
    public static KeyValuePair<Guid, IClientCallback> GetEntry(
      this IDictionary<Guid, IClientCallback> dictionary, Guid key)
    {
      return new KeyValuePair<Guid, IClientCallback>(key, dictionary[key]);
    }
  }
}
