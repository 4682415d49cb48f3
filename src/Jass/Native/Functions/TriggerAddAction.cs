using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    // function TriggerAddAction takes trigger whichTrigger, code actionFunc returns triggeraction
    public class TriggerAddAction : DHJassNativeFunction
    {
        public TriggerAddAction()
        {
            CreateArguments(new DHJassHandle("whichTrigger"), new DHJassCode("actionFunc"));
        }

        protected override DHJassValue Run()
        {
            // A handle that is not a trigger, or no function, adds nothing.
            var trig = args["whichTrigger"].HandleValue as Types.trigger;
            DHJassFunction func = args["actionFunc"].CodeValue;
            if (trig != null && func != null)
                trig.actions.Add(func);
            return null;
        }
    }
}
