/*
 * A trigger holding an action list and an enabled flag, which starts true and is switched by
 * enable and disable.
 */
using System.Collections.Generic;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Types
{
    public class trigger : agent
    {
        public bool Enabled = true;
        public readonly List<DHJassFunction> actions = new List<DHJassFunction>();

        public void enable()
        {
            Enabled = true;
        }

        public void disable()
        {
            Enabled = false;
        }
    }
}
