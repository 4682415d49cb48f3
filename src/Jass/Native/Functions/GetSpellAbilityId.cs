/*
 * Turns the spell id string stored under "spell" in the top trigger context into its JASS integer
 * form with id2int.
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
    public class GetSpellAbilityId : DHJassNativeFunction
    {
        public GetSpellAbilityId()
        {
            // This function returns int
            CreateArguments();
        }

        protected override DHJassValue Run()
        {
            if (DHJassExecutor.TriggerStack.Peek().TryGetValue("spell", out object spell))
            {
                // The entry is read with an as-cast, so only a string entry reaches id2int as
                // text, and anything else arrives there as null.
                return new DHJassInt(null, DHJassInt.id2int(spell as string));
            }

            // A missing entry logs a message and returns 0.
            Console.WriteLine($"GetSpellAbilityId failed!");

            return new DHJassInt(null, 0);
        }
    }
}
