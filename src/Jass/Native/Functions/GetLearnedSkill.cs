/*
 * Returns, as a JASS integer, the id of the ability stored under "skill" in the top trigger
 * context, turning the ability's Alias into its int form with id2int.
 */
using DotaHIT.DatabaseModel.Abilities;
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
    public class GetLearnedSkill : DHJassNativeFunction
    {
        public GetLearnedSkill()
        {
            // This function returns int
            CreateArguments();
        }

        protected override DHJassValue Run()
        {
            if (DHJassExecutor.TriggerStack.Peek().TryGetValue("skill", out object skill))
            {
                return new DHJassInt(null, DHJassInt.id2int((skill as DBABILITY).Alias));
            }

            // Without a "skill" entry, it logs a message and returns a default-constructed
            // DHJassInt.
            Console.WriteLine($"GetLearnedSkill failed!");

            return new DHJassInt();
        }
    }
}
