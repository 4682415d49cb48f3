using System;

namespace DotaHIT.Jass.Native.Events
{
    /// <summary>
    /// Orders by their order string and number.
    /// </summary>
    public enum OrderID
    {
        smart = 851971,
        stop = 851972,
        attack = 851983,
        move = 851986,
        patrol = 851990,
        holdposition = 851993
    }

    public class orderid
    {
        /// <summary>
        /// The order of an order string; 0 for a string that names none.
        /// </summary>
        public static OrderID Parse(string name)
        {
            foreach (OrderID order in Enum.GetValues(typeof(OrderID)))
                if (order.ToString() == name)
                    return order;
            return 0;
        }
    }
}
