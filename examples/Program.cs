using System;
using System.Linq;

namespace Examples
{
    /// <summary>
    /// Runs the example named by the first argument: the static Run(string[]) of the class
    /// Examples.NAME, handed the remaining arguments.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Type example = args.Length == 0 ? null : Type.GetType("Examples." + args[0], false, true);
            if (example == null)
            {
                Console.WriteLine("Usage: Examples.exe NAME [arguments]; NAME is one of: " +
                    string.Join(", ", typeof(Program).Assembly.GetTypes().Where(t => t.GetMethod("Run") != null).Select(t => t.Name)));
                return 1;
            }
            example.GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return 0;
        }
    }
}
