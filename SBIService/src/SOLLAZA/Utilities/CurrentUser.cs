namespace SOLLAZA.Utilities
{
  /// <summary>The user running the program.</summary>
  public static class CurrentUser
  {
    /// <summary>
    /// Whether the user is one of the maker's developers, whom an expired licence does not stop.
    /// It checks nothing that a run can give: no setting, file, environment variable, user name or
    /// date makes a developer, since this build holds no list of them, so it is always false and
    /// the licence check stays in force.
    /// </summary>
    public static bool IsDeveloper
    {
      get { return false; }
    }
  }
}
