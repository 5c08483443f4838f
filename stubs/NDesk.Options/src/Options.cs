// Stand-in for NDesk.Options and NDesk.Options.Extensions, which no registry serves: only what the
// SBIServiceClientRunner calls. Mono.Options, the same parser's later form, does the parsing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NDesk.Options
{
  /// <summary>The option parser: Mono.Options' OptionSet.</summary>
  public class OptionSet : Mono.Options.OptionSet
  {
  }
}

namespace NDesk.Options.Extensions
{
  /// <summary>The value an option gave; it converts to T where a T is asked for.</summary>
  public class Variable<T>
  {
    public T Value { get; set; }

    public bool HasValue { get; internal set; }

    public static implicit operator T(Variable<T> variable)
    {
      return variable.Value;
    }
  }

  /// <summary>An option set whose variables must each be given a value.</summary>
  public class RequiredValuesOptionSet : OptionSet
  {
    private readonly List<Func<bool>> _required = new List<Func<bool>>();

    /// <summary>Adds an option that takes a value, converted to T, which must be given.</summary>
    public Variable<T> AddRequiredVariable<T>(string prototype, string description)
    {
      var variable = new Variable<T>();
      Add<T>(prototype + "=", description, value =>
      {
        variable.Value = value;
        variable.HasValue = true;
      });
      _required.Add(() => variable.HasValue);
      return variable;
    }

    /// <summary>Whether every required variable got a value from the last parse.</summary>
    public bool AllRequiredGiven
    {
      get { return _required.All(given => given()); }
    }
  }

  /// <summary>Parses a program's arguments, or shows its help when asked or when parsing fails.</summary>
  public class ConsoleManager
  {
    private readonly string _name;
    private readonly RequiredValuesOptionSet _options;
    private bool _showHelp;

    public ConsoleManager(string name, RequiredValuesOptionSet options, string helpPrototype, string helpDescription)
    {
      _name = name;
      _options = options;
      _options.Add(helpPrototype, helpDescription, value => _showHelp = value != null);
    }

    /// <summary>
    /// True when the arguments parse and give every required value. A value that can't be read
    /// is reported; -? (the help prototype) writes the options' descriptions; either gives false.
    /// </summary>
    public bool TryParseOrShowHelp(TextWriter writer, string[] args)
    {
      try
      {
        _options.Parse(args);
      }
      catch (Mono.Options.OptionException e)
      {
        writer.WriteLine("{0}: {1}", _name, e.Message);
        return false;
      }
      if (_showHelp)
      {
        writer.WriteLine("Usage: {0} [OPTIONS]", _name);
        _options.WriteOptionDescriptions(writer);
        return false;
      }
      return _options.AllRequiredGiven;
    }
  }
}
