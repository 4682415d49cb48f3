/*
 * A boolean value that reads as 1 or 0 and as "true" or "false", and is assigned from any value
 * through that value's BoolValue.
 */
namespace DotaHIT.Jass.Types
{
    public class DHJassBoolean : DHJassValue
    {
        public bool Value;

        public DHJassBoolean() : base(null)
        {
        }

        public DHJassBoolean(string name) : base(name)
        {
        }

        public DHJassBoolean(string name, bool value) : base(name)
        {
            this.Value = value;
        }

        public override int IntValue
        {
            get { return Value ? 1 : 0; }
        }

        public override string StringValue
        {
            get { return Value ? "true" : "false"; }
        }

        public override bool BoolValue
        {
            get { return Value; }
        }

        public override void SetValue(DHJassValue value)
        {
            // Null sets false.
            Value = value != null && value.BoolValue;
        }
    }
}
