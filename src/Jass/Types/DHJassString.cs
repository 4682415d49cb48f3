/*
 * A string value whose text is its StringValue. Assignment takes the other value's StringValue, so
 * the int 5 becomes "5".
 */
namespace DotaHIT.Jass.Types
{
    public class DHJassString : DHJassValue
    {
        public string Value;

        public DHJassString() : base(null)
        {
        }

        public DHJassString(string name) : base(name)
        {
        }

        public DHJassString(string name, string value) : base(name)
        {
            this.Value = value;
        }

        public override string StringValue
        {
            get { return Value; }
        }

        public override void SetValue(DHJassValue value)
        {
            // Null sets the text to null, not to an empty string.
            Value = value == null ? null : value.StringValue;
        }
    }
}
