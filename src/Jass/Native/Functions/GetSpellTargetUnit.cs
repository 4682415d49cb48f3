/*
 * Returns the handle number of the unit stored under "unit" in the top trigger context, the same
 * key that GetLearningUnit reads.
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
    public class GetSpellTargetUnit : DHJassNativeFunction
    {
        public GetSpellTargetUnit()
        {
            // This function returns int
            CreateArguments();
        }

        protected override DHJassValue Run()
        {
            if (DHJassExecutor.TriggerStack.Peek().TryGetValue("unit", out object unitObj))
            {
                // A null entry maps to handle 0 instead of being dereferenced.
                return new DHJassInt(null, unitObj != null ? (unitObj as unit).handle : 0);
            }

            // No entry means a logged message and a default DHJassHandle result.
            Console.WriteLine($"GetSpellTargetUnit failed!");

            return new DHJassHandle();
        }
    }
}
