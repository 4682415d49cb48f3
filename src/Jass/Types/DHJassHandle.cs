using DotaHIT.Jass.Native.Types;

namespace DotaHIT.Jass.Types
{
    /// <summary>
    /// A handle: the number of an object of the game (0 is null), or of a constant such as a
    /// player state.
    /// </summary>
    public class DHJassHandle : DHJassValue
    {
        public int Value;

        public DHJassHandle() : base(null)
        {
        }

        public DHJassHandle(string name) : base(name)
        {
        }

        public DHJassHandle(string name, int value) : base(name)
        {
            this.Value = value;
        }

        public override int IntValue
        {
            get { return Value; }
        }

        public override agent HandleValue
        {
            get { return agent.get(Value); }
        }

        public override void SetValue(DHJassValue value)
        {
            Value = value == null ? 0 : value.IntValue;
        }
    }
}
