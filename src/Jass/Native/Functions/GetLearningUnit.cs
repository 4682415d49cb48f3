/*
 * Looks up the unit stored under "unit" in the top trigger context and returns its handle number.
 */
using DotaHIT.Jass;
using DotaHIT.Jass.Native;
using DotaHIT.Jass.Native.Constants;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Native.Functions;
using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Types;
using System;

namespace DotaHIT.Jass.Native.Functions
{
    public class GetLearningUnit : DHJassNativeFunction
    {
        public GetLearningUnit()
        {
            // This function returns int
            CreateArguments();
        }

        protected override DHJassValue Run()
        {
            if (DHJassExecutor.TriggerStack.Peek().TryGetValue("unit", out object unitObj))
            {
                // A null entry yields handle 0, so a context that records the key with no unit
                // still gives a result.
                return new DHJassInt(null, unitObj != null ? (unitObj as unit).handle : 0);
            }

            // When the key is absent, it logs a message and returns an empty handle value.
            Console.WriteLine($"GetLearningUnit failed!");

            return new DHJassHandle();
        }
    }
}
