/*
 * A real value stored as a double. It reads as a truncated int, as an invariant-culture string,
 * and as a truth value that is false only for 0.
 */
using System.Globalization;

namespace DotaHIT.Jass.Types
{
    public class DHJassReal : DHJassValue
    {
        public double Value;

        public DHJassReal() : base(null)
        {
        }

        public DHJassReal(string name) : base(name)
        {
        }

        public DHJassReal(string name, double value) : base(name)
        {
            this.Value = value;
        }

        /// <summary>
        /// Truncated toward zero.
        /// </summary>
        public override int IntValue
        {
            // For example, 2.7 gives 2 and -2.7 gives -2.
            get { return (int)Value; }
        }

        public override double RealValue
        {
            get { return Value; }
        }

        public override string StringValue
        {
            // The invariant culture keeps the decimal separator a point whatever the machine's
            // locale, so 1.5 prints as "1.5".
            get { return Value.ToString(CultureInfo.InvariantCulture); }
        }

        public override bool BoolValue
        {
            get { return Value != 0; }
        }

        public override void SetValue(DHJassValue value)
        {
            // Null sets 0, and any other source is read through its RealValue.
            Value = value == null ? 0 : value.RealValue;
        }
    }
}
