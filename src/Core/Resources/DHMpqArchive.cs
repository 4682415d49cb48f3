/*
 * Wraps an MpqArchive opened by name, keeping the name and priority. Any failure to open leaves a
 * null handle instead of throwing.
 */
using System;
using MpqReader;

namespace DotaHIT.Core.Resources
{
    /// <summary>
    /// An opened mpq archive; IsNull when it could not be opened.
    /// </summary>
    public class DHMpqArchive
    {
        public readonly string Name;
        public readonly uint Priority;
        public MpqArchive MpqHandle;

        public DHMpqArchive(string name) : this(name, 0)
        {
        }

        public DHMpqArchive(string name, uint priority)
        {
            this.Name = name;
            this.Priority = priority;
            try
            {
                MpqHandle = new MpqArchive(name, priority);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unable to open archive '" + name + "': " + ex.Message);
            }
        }

        public bool IsNull
        {
            get { return MpqHandle == null; }
        }

        public void Close()
        {
            if (MpqHandle != null)
                MpqHandle.Close();
        }
    }
}
