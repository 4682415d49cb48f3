/*
 * Returns the handle of the item stored under "item" in the top trigger context, the same lookup
 * that GetSoldItem does.
 */
using DotaHIT.Jass;
using DotaHIT.Jass.Native;
using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Types;
using System;

namespace DotaHIT.Jass.Native.Functions
{
    public class GetManipulatedItem : DHJassNativeFunction
    {
        public GetManipulatedItem()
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

            // An absent "item" key is logged and answered with a default DHJassHandle.
            Console.WriteLine($"GetManipulatedItem failed!");

            return new DHJassHandle();
        }
    }
}
