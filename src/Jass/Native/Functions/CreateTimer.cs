/*
 * Makes a new timer and hands back its handle as a JASS handle value with no name, so scripts can
 * refer to it later.
 */
using DotaHIT.Jass;
using DotaHIT.Jass.Native;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    public class CreateTimer : DHJassNativeFunction
    {
        public CreateTimer()
        {
        }

        protected override DHJassValue Run()
        {
            timer t = new timer();
            return new DHJassHandle(null, t.handle);
        }
    }
}
