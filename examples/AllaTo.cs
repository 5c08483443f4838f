using System;
using System.Collections;
using AllaTo.Inputs.DiffFile;
using AllaTo.Inputs.File;

namespace Examples
{
    /// <summary>AllaTo: splits an export line into its fields and orders files by creation time.</summary>
    public static class AllaTo
    {
        public static void Run(string[] args)
        {
            string line = args.Length > 0 ? args[0] : "1001 2024-05-01 7 12.50";
            Console.WriteLine("fields: [" + string.Join("] [", SubShopData.ParseLine(line)) + "]");
            var files = new ArrayList();
            for (int i = 1; i < args.Length; i++) files.Add(args[i]);
            files.Sort(new CompareFileByDate());
            foreach (string file in files) Console.WriteLine("by creation: " + file);
        }
    }
}
