using System.Collections.Generic;

namespace DotaHIT.Jass.Native.Types
{
    /// <summary>
    /// An object of the game that a script names by its handle number.
    /// </summary>
    public class agent
    {
        private static readonly Dictionary<int, agent> handles = new Dictionary<int, agent>();
        private static int nextHandle = 0x100000;

        public readonly int handle;

        public agent()
        {
            lock (handles)
            {
                handle = nextHandle++;
                handles.Add(handle, this);
            }
        }

        /// <summary>
        /// The object of a handle number; null for a number that names none.
        /// </summary>
        public static agent get(int handle)
        {
            agent result;
            lock (handles)
                handles.TryGetValue(handle, out result);
            return result;
        }

        /// <summary>
        /// Forgets the handle: the script can no longer find this object.
        /// </summary>
        public virtual void destroy()
        {
            lock (handles)
                handles.Remove(handle);
        }
    }
}
