using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    // function CreateForce takes nothing returns force
    public class CreateForce : DHJassNativeFunction
    {
        public CreateForce()
        {
        }

        protected override DHJassValue Run()
        {
            // A new force with no players.
            return new DHJassHandle(null, new force().handle);
        }
    }
}
