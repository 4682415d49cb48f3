using DotaHIT.Jass;
using DotaHIT.Jass.Native;
using DotaHIT.Jass.Native.Constants;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Native.Functions;
using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    /// <summary>
    /// Native that maps an order name string to its numeric order ID through the orderid parser.
    /// </summary>
    public class OrderId : DHJassNativeFunction
    {
        public OrderId()
        {
            // This function returns int
            CreateArguments(new DHJassString("orderIdString"));
        }

        protected override DHJassValue Run()
        {
            // The parsed OrderID is cast to int, so the result matches the IDs that GetIssuedOrderId
            // returns.
            return new DHJassInt(null, (int)orderid.Parse(args["orderIdString"].StringValue));
        }
    }
}
