/*
 * A value holding a script function as its CodeValue. Assignment takes the other value's
 * CodeValue, and null clears it.
 */
namespace DotaHIT.Jass.Types
{
    /// <summary>
    /// A reference to a function of the script ("function Name").
    /// </summary>
    public class DHJassCode : DHJassValue
    {
        public DHJassFunction Value;

        public DHJassCode() : base(null)
        {
        }

        public DHJassCode(string name) : base(name)
        {
        }

        public DHJassCode(string name, DHJassFunction value) : base(name)
        {
            this.Value = value;
        }

        public override DHJassFunction CodeValue
        {
            get { return Value; }
        }

        public override void SetValue(DHJassValue value)
        {
            Value = value == null ? null : value.CodeValue;
        }
    }
}
