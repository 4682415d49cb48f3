/*
 * Returns the handle of the player that owns the unit passed in as whichUnit.
 */
using DotaHIT.Jass;
using DotaHIT.Jass.Native;
using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    public class GetOwningPlayer : DHJassNativeFunction
    {
        public GetOwningPlayer()
        {
            CreateArguments(new DHJassHandle("whichUnit"));
        }

        protected override DHJassValue Run()
        {
            // The pattern match fails for anything that is not a unit, including null, and that
            // case returns handle 0.
            if (args["whichUnit"].HandleValue is unit val)
            {
                return new DHJassHandle(null, val.owningPlayer.handle);
            }

            return new DHJassHandle(null, 0);
        }
    }
}
