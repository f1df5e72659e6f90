// Stand-in for the ZipStorer library, which no registry serves: only the members that
// FormUpdater.UnpackUpdate calls, handing on to the framework's ZipArchive.
using System.Collections.Generic;
using System.Linq;

namespace System.IO.Compression
{
    public class ZipStorer : IDisposable
    {
        public class ZipFileEntry
        {
            internal ZipArchiveEntry Entry;
            public string FilenameInZip => Entry.FullName;
        }

        private readonly ZipArchive archive;

        private ZipStorer(ZipArchive archive)
        {
            this.archive = archive;
        }

        public static ZipStorer Open(string filename, FileAccess access)
        {
            return new ZipStorer(new ZipArchive(new FileStream(filename, FileMode.Open, access), ZipArchiveMode.Read));
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            return archive.Entries.Select(e => new ZipFileEntry { Entry = e }).ToList();
        }

        // Returns false when the file can't be written, for example while another program holds it.
        public bool ExtractFile(ZipFileEntry entry, string filename)
        {
            try
            {
                if (entry.FilenameInZip.EndsWith("/"))
                    Directory.CreateDirectory(filename);
                else
                    entry.Entry.ExtractToFile(filename, true);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
