// Stand-in for Chilkat's Zip component, a commercial library that no registry serves: only the
// members that ZipFileLogger calls, the archive work done with System.IO.Compression.
// UnlockComponent is the vendor's licence check: this stand-in has no key and always refuses, and
// while the component is locked every archive call fails, keeping the reason for SaveLastError.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Chilkat
{
    /// <summary>One file in the archive.</summary>
    public class ZipEntry
    {
        internal ZipEntry(string fileName, byte[] data)
        {
            FileName = fileName;
            Data = data;
        }

        public string FileName { get; private set; }
        internal byte[] Data { get; private set; }
    }

    /// <summary>An archive held in memory: opened or made new, changed, then written to its file.</summary>
    public class Zip
    {
        private readonly List<ZipEntry> entries = new List<ZipEntry>();
        private bool unlocked;
        private string lastError = "";
        private string zipPath;

        public int FileCount { get { return entries.Count; } }

        /// <summary>The licence check: no code unlocks this stand-in.</summary>
        public bool UnlockComponent(string unlockCode)
        {
            return Fail("UnlockComponent", "The unlock code is not valid; the component stays locked.");
        }

        public bool NewZip(string path)
        {
            if (!unlocked) return Locked("NewZip");
            CloseZip();
            zipPath = path;
            return true;
        }

        public bool OpenZip(string path)
        {
            if (!unlocked) return Locked("OpenZip");
            CloseZip();
            zipPath = path;
            using (var archive = ZipFile.OpenRead(path))
            {
                foreach (var entry in archive.Entries)
                {
                    using (var data = new MemoryStream())
                    {
                        entry.Open().CopyTo(data);
                        entries.Add(new ZipEntry(entry.FullName, data.ToArray()));
                    }
                }
            }
            return true;
        }

        public ZipEntry FirstEntry()
        {
            return unlocked ? entries.FirstOrDefault() : null;
        }

        public bool DeleteEntry(ZipEntry entry)
        {
            if (!unlocked) return Locked("DeleteEntry");
            return entries.Remove(entry);
        }

        /// <summary>Adds the files that the path pattern matches, from subfolders too when recurse.</summary>
        public bool AppendFiles(string pattern, bool recurse)
        {
            if (!unlocked) return Locked("AppendFiles");
            string folder = Path.GetDirectoryName(Path.GetFullPath(pattern));
            foreach (var file in Directory.GetFiles(folder, Path.GetFileName(pattern), recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                entries.Add(new ZipEntry(file.Substring(folder.Length + 1), File.ReadAllBytes(file)));
            }
            return true;
        }

        public bool WriteZip()
        {
            if (!unlocked) return Locked("WriteZip");
            using (var archive = new ZipArchive(File.Create(zipPath), ZipArchiveMode.Create))
            {
                foreach (var entry in entries)
                {
                    using (var stream = archive.CreateEntry(entry.FileName).Open())
                    {
                        stream.Write(entry.Data, 0, entry.Data.Length);
                    }
                }
            }
            return true;
        }

        public bool WriteZipAndClose()
        {
            bool written = WriteZip();
            CloseZip();
            return written;
        }

        public void CloseZip()
        {
            entries.Clear();
            zipPath = null;
        }

        /// <summary>Writes the last failure's reason to the file as XML.</summary>
        public bool SaveLastError(string path)
        {
            new XElement("error", lastError).Save(path);
            return true;
        }

        private bool Locked(string method)
        {
            return Fail(method, "The component is locked: UnlockComponent has not succeeded.");
        }

        private bool Fail(string method, string reason)
        {
            lastError = method + ": " + reason;
            return false;
        }
    }
}
