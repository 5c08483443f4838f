/*
 * Carries a client's license check result as a data contract that can be sent to callbacks and
 * written to the log. The internal constructor copies validity, expiry and key from a license and
 * stamps a new random index; the public parameterless constructor leaves every property at its
 * default for serializers. Each property is optional in the contract and also mapped to a short
 * XML attribute name.
 */
using System;
using System.Runtime.Serialization;
using Gurock.SmartInspect;
using SBIService.Utilities;
using SOLLAZA.Utilities;

namespace SBIService
{
  [DataContract]
  public class SBIRegistrationStatus : ILoggable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SBIRegistrationStatus"/> class.
    /// </summary>
    /// <param name="license">The license.</param>
    internal SBIRegistrationStatus(SBILicense license)
    {
      IsValid = license.IsValid;
      ExpirationDate = license.ExpirationDate;
      LicenseKey = license.LicenseKey;
      // A fresh Guid for each status, so two registrations with the same license key still get
      // distinct indexes.
      Index = Guid.NewGuid();
      // The comment holds the index followed by the license key, for use in log lines.
      Comment = string.Format("[{0}] - ({1}", Index, LicenseKey);
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="SBIRegistrationStatus"/> class.
    /// </summary>
    public SBIRegistrationStatus()
    {
    }

    [DataMember(IsRequired = false)]
    [System.Xml.Serialization.XmlAttribute("isValid")]
    public bool IsValid { get; set; }

    [DataMember(IsRequired = false)]
    [System.Xml.Serialization.XmlAttribute("expDate")]
    public DateTime ExpirationDate { get; set; }

    [DataMember(IsRequired = false)]
    [System.Xml.Serialization.XmlAttribute("licenseKey")]
    public string LicenseKey { get; set; }

    [DataMember(IsRequired = false)]
    [System.Xml.Serialization.XmlAttribute("index")]
    public Guid Index { get; set; }

    [DataMember(IsRequired = false)]
    [System.Xml.Serialization.XmlAttribute("comment")]
    public string Comment { get; set; }


    /// <summary>
    /// Logs me.
    /// </summary>
    public void LogMe()
    {
      LogMe("SBIRegistrationStatus");
    }


    /// <summary>
    /// Logs me.
    /// </summary>
    public void LogMe(string title)
    {
      try
      {
        using (var inspectorViewerContext = new InspectorViewerContext())
        {
          inspectorViewerContext.StartGroup("Public Properties");
          // Only the date part of the expiry is logged, while the property keeps the full
          // DateTime.
          inspectorViewerContext.AppendKeyValue("ExpirationDate", ExpirationDate.ToShortDateString());
          inspectorViewerContext.AppendKeyValue("Index", Index);
          inspectorViewerContext.AppendKeyValue("IsValid", IsValid);
          inspectorViewerContext.AppendKeyValue("LicenseKey", LicenseKey);
          inspectorViewerContext.AppendKeyValue("Comment", Comment);

          Utilities.Logging.Log.LogCustomContext(title, inspectorViewerContext);
        }
      }
      catch (Exception ex)
      {
        Utilities.Logging.Log.LogException("Error in LogMe for SOLLAZA Update Settings", ex);
      }
    }


  }
}
