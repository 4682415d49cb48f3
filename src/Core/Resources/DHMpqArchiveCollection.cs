using System;
using System.Collections.Generic;

namespace DotaHIT.Core.Resources
{
    /// <summary>
    /// Opened archives, the higher priorities first; archives of equal priority keep the order in
    /// which they were added.
    /// </summary>
    public class DHMpqArchiveCollection : List<DHMpqArchive>
    {
        /// <summary>
        /// The open archive of that file name, or null.
        /// </summary>
        public DHMpqArchive this[string filename]
        {
            get
            {
                return Find(mpq => string.Equals(mpq.Name, filename, StringComparison.OrdinalIgnoreCase));
            }
        }

        public new void Add(DHMpqArchive mpq)
        {
            int index = FindIndex(other => other.Priority < mpq.Priority);
            Insert(index < 0 ? Count : index, mpq);
        }
    }
}
