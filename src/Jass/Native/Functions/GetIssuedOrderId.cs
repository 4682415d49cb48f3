/*
 * Reads the order stored under "order" in the top trigger context and returns it as a JASS
 * integer, in the same int form that OrderId produces.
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
    public class GetIssuedOrderId : DHJassNativeFunction
    {
        public GetIssuedOrderId()
        {
            // This function returns int
            CreateArguments();
        }

        protected override DHJassValue Run()
        {
            if (DHJassExecutor.TriggerStack.Peek().TryGetValue("order", out object order))
            {
                // A stored value that is not an OrderID, including null, gives 0 rather than
                // failing the cast.
                return new DHJassInt(null, order is OrderID ? (int)(OrderID)order : 0);
            }

            // If the key is missing, it logs a message and falls back to 0.
            Console.WriteLine($"GetIssuedOrderId failed!");

            return new DHJassInt(null, 0);
        }
    }
}
