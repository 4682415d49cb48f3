using System.IO;
using System.Text;
using MpqReader;

namespace DotaHIT.Core.Resources
{
    /// <summary>
    /// A file of an archive; IsNull when the archive does not hold it.
    /// </summary>
    public class DHMpqFile
    {
        public readonly DHMpqArchive Archive;
        public readonly string Name;
        private MpqHash hash;
        private byte[] data;

        public DHMpqFile(DHMpqArchive archive, MpqHash hash, string name)
        {
            this.Archive = archive;
            this.hash = hash;
            this.Name = name;
        }

        public DHMpqFile(DHMpqArchive archive, string name)
        {
            this.Archive = archive;
            this.Name = name;
            if (archive != null && !archive.IsNull)
                this.hash = archive.MpqHandle.GetHashEntry(name);
        }

        public bool IsNull
        {
            get { return Archive == null || !hash.IsValid; }
        }

        /// <summary>
        /// The file's bytes, read once; a null file gives an empty stream.
        /// </summary>
        public MemoryStream GetStream()
        {
            if (data == null)
                data = IsNull ? new byte[0] : Archive.MpqHandle.ReadFile(hash);
            return new MemoryStream(data, false);
        }

        /// <summary>
        /// The file as a table: SLK by its .slk extension, else the [section] text form.
        /// </summary>
        public HabPropertiesCollection read_hpc()
        {
            HabPropertiesCollection hpc = new HabPropertiesCollection();
            using (StreamReader reader = new StreamReader(GetStream(), Encoding.UTF8))
                if (Path.GetExtension(Name).ToLowerInvariant() == ".slk")
                    hpc.ReadSlk(reader);
                else
                    hpc.ReadText(reader);
            return hpc;
        }
    }
}
