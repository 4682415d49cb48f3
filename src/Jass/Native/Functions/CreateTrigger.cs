using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    // function CreateTrigger takes nothing returns trigger
    public class CreateTrigger : DHJassNativeFunction
    {
        public CreateTrigger()
        {
        }

        protected override DHJassValue Run()
        {
            // A new trigger, enabled and without actions.
            return new DHJassHandle(null, new trigger().handle);
        }
    }
}
