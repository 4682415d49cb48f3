using System;
using System.Collections.Generic;

namespace DotaHIT.Jass.Native.Events
{
    /// <summary>
    /// The data of an event by key, as the natives read it: "chatString", "timer", "unit",
    /// "skill", "spell", "item", "order".
    /// </summary>
    public class DHJassEventArgs : EventArgs
    {
        public Dictionary<string, object> args;

        public DHJassEventArgs(Dictionary<string, object> args)
        {
            this.args = args;
        }
    }
}
