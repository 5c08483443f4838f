using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Gurock.SmartInspect;
using SBIService;
using SBIService.Utilities;
using SOLLAZA.Utilities;

namespace SBIService
{
  /// <summary>
  /// The root and element names must match the XML inside the decrypted license key.
  /// </summary>
  [XmlRoot("SBILic")]
  public class SBILicenseKeyData
  {
    private string _expirationDate;

    [XmlElement("ed")]
    public String ExpirationDate
    {
      get { return _expirationDate; }
      set { _expirationDate = value; }
    }
  }

  /// <summary>
  /// License Definition for SOLLAZA.SBIService Process
  /// </summary>
  public class SBILicense : License, ILoggable
  {
    readonly string _licenseKey = "";


    /// <summary>
    /// Gets or sets a value indicating whether this instance is valid.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
    /// </value>
    public bool IsValid
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the expiration date.
    /// </summary>
    /// <value>The expiration date.</value>
    public DateTime ExpirationDate
    {
      get;
      set;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SBILicense"/> class.
    /// </summary>
    /// <param name="licenseKey">The license key.</param>
    internal SBILicense(string licenseKey)
    {
      _licenseKey = licenseKey;
      

      try
      {
        // The key must be base64 3DES ciphertext made with the current static key and vector.
        var strLicenceData = Crypto.DecryptTextFromString(_licenseKey);
        var sbiLicenseKeyDataObject = XMLHelper.DeserializeObject<SBILicenseKeyData>(strLicenceData);

        // DateTime.Parse uses the current culture, so the ed text must parse under the service's
        // culture. A null ed throws, which the catch below handles.
        ExpirationDate = DateTime.Parse(sbiLicenseKeyDataObject.ExpirationDate);
        // Expiry is inclusive up to that exact instant. CurrentUser.IsDeveloper being true also
        // makes the license valid.
        IsValid = (DateTime.Now <= ExpirationDate) || CurrentUser.IsDeveloper;
      }
      catch (Exception ex)
      {
        Utilities.Logging.Log.LogException("Error decoding the license key.", ex);
        // On any failure ExpirationDate keeps its default DateTime.MinValue, and the constructor
        // does not throw.
        IsValid = false;
      }

      // The license is logged whether valid or not.
      LogMe("Creation of SBI License");
    }

    /// <summary>
    /// Releases unmanaged resources and performs other cleanup operations before the <see cref="T:System.ComponentModel.License"/> is reclaimed by garbage collection.
    /// </summary>
    public override void Dispose()
    {
      // Do nothing
    }

    /// <summary>
    /// Gets a license key granted to this component.
    /// </summary>
    /// <value></value>
    /// <returns>A license key granted to this component.</returns>
    public override string LicenseKey
    {
      get { return _licenseKey; }
    }


    #region Logging - ILoggable Members

    /// <summary>
    /// Logs me.
    /// </summary>
    public void LogMe()
    {
      LogMe("SBIService Subscriber");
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
          inspectorViewerContext.StartGroup("License");
          inspectorViewerContext.AppendKeyValue("LicenseKey", LicenseKey);
          inspectorViewerContext.AppendKeyValue("IsValid", IsValid);
          inspectorViewerContext.AppendKeyValue("ExirationDate", ExpirationDate);

          Utilities.Logging.Log.LogCustomContext(title, inspectorViewerContext);
        }
      }
      catch (Exception ex)
      {
        Utilities.Logging.Log.LogException("Error in LogMe for SBI License", ex);
      }
    }

    #endregion
  }
}
