/*
 * Gives the handle of the item kept under "item" in the top trigger context.
 */
using DotaHIT.Jass;
using DotaHIT.Jass.Native;
using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Types;
using System;

namespace DotaHIT.Jass.Native.Functions
{
    public class GetSoldItem : DHJassNativeFunction
    {
        public GetSoldItem()
        {
            // This function returns item
            CreateArguments();
        }

        protected override DHJassValue Run()
        {
            if (DHJassExecutor.TriggerStack.Peek().TryGetValue("item", out object itemObj))
            {
                return new DHJassHandle(null, (itemObj as item).handle);
            }

            // If the event recorded no item, the lookup misses, a message is logged and a default
            // DHJassHandle is returned.
            Console.WriteLine($"GetSoldItem failed!");

            return new DHJassHandle();
        }
    }
}
