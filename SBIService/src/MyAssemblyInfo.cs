using System;
using System.Reflection;
using System.IO;

namespace SBIService
{
	/// <summary>
	/// Summary description for MyAssemblyInfo
	/// </summary>
  internal static class MyAssemblyInfo
	{
    #region Assembly Attribute Accessors

    private static string _productName;
    private static bool _productNameCached;

    /// <summary>
    /// Gets the name of the product.
    /// </summary>
    /// <value>The name of the product.</value>
    public static string ProductName
    {
      get
      {
        if (!_productNameCached)
        {
          var executingAssembly = Assembly.GetExecutingAssembly();
          if (executingAssembly != null )
          {
            var attribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyProductAttribute));
            _productName = attribute != null ? attribute.Product : "";
          }
          else
          {
            _productName = "";
          }
          _productNameCached = true;
        }
        return _productName;
      }
    }

    private static string _productTitle;
    private static bool _productTitleCached;

    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <value>The title.</value>
    public static string ProductTitle
    {
      get
      {
        if (!_productTitleCached)
        {
          var executingAssembly = Assembly.GetExecutingAssembly();
          if (executingAssembly != null)
          {
            var attribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyTitleAttribute));
            _productTitle = attribute != null ? attribute.Title : "";
          }
          else
          {
            _productTitle = "";
          }
          _productTitleCached = true;
        }
        return _productTitle;
      }
    }

    private static string _productDescription;
    private static bool _productDescriptionCached;

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>The description.</value>
    public static string ProductDescription
    {
      get
      {
        if (!_productDescriptionCached)
        {
          var executingAssembly = Assembly.GetExecutingAssembly();
          if (executingAssembly != null)
          {
            var attribute = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyDescriptionAttribute));
            _productDescription = attribute != null ? attribute.Description : "";
          }
          else
          {
            _productDescription = "";
          }
          _productDescriptionCached = true;
        }
        return _productDescription;
      }
    }

    private static string _location;
    private static bool _locationCached;

    /// <summary>
    /// Gets the location.
    /// </summary>
    /// <value>The location.</value>
    public static string Location
    {
      get
      {
        if (!_locationCached)
        {
          var executingAssembly = Assembly.GetExecutingAssembly();
          _location = executingAssembly != null ? executingAssembly.Location : "";
          _locationCached = true;
        }
        return _location;
      }
    }

    /// <summary>
    /// Gets the parent folder.
    /// </summary>
    /// <value>The parent folder.</value>
    public static string ParentFolder
    {
      get
      {
        return new FileInfo(Location).DirectoryName;
      }
    }


    private static string _version;
    private static bool _versionCached;

    /// <summary>
    /// Gets the version.
    /// </summary>
    /// <value>The version.</value>
    public static string Version
    {
      get
      {
        if (!_versionCached) {
          var executingAssembly = Assembly.GetExecutingAssembly();
          _version = executingAssembly != null ? executingAssembly.GetName().Version.ToString() : "";
          _versionCached = true;
        }
        return _version;
      }
    }

    private static string _company;
    private static bool _companyCached;

    /// <summary>
    /// Gets the company.
    /// </summary>
    /// <value>The company.</value>
    public static string Company
    {
      get
      {
        if (!_companyCached) { 
        var executingAssembly = Assembly.GetExecutingAssembly();
        if (executingAssembly != null)
        {
          var attribute = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyCompanyAttribute));
          _company = attribute != null ? attribute.Company : "";
          
        }
        else
        {
          _company = "";
        }
          _companyCached = true;
        }
        return _company;
      }
    }

    private static string  _copyright;
    private static bool _copyrightCached;

    /// <summary>
    /// Gets the copyright.
    /// </summary>
    /// <value>The copyright.</value>
    public static string Copyright
    {
      get
      {
        if (!_copyrightCached)
        {
          var executingAssembly = Assembly.GetExecutingAssembly();
          if (executingAssembly != null)
          {
            var attribute = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
            _copyright = attribute != null ? attribute.Copyright : "";
          }
          else
          {
            _copyright = "";
          }
          _copyrightCached = true;
        }
        return _copyright;
      }
    }
    #endregion
  }
}
