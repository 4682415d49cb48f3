using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    // function CreateUnit takes player id, integer unitid, real x, real y, real face returns unit
    public class CreateUnit : DHJassNativeFunction
    {
        public CreateUnit()
        {
            CreateArguments(new DHJassHandle("id"), new DHJassInt("unitid"), new DHJassReal("x"), new DHJassReal("y"), new DHJassReal("face"));
        }

        protected override DHJassValue Run()
        {
            // The unit's values come from the unit tables of its type; the position and facing are
            // not kept. A handle that is not a player creates nothing.
            var owner = args["id"].HandleValue as player;
            if (owner == null) return new DHJassHandle(null, 0);
            return new DHJassHandle(null, new unit((args["unitid"] as DHJassInt).IDValue, owner).handle);
        }
    }
}
