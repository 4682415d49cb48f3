/*
 * A 32-bit integer value. Besides its number, text and truth readings, it converts to and from
 * four-character rawcodes, packing one character per byte with the first character in the highest
 * byte.
 */
namespace DotaHIT.Jass.Types
{
    public class DHJassInt : DHJassValue
    {
        public int Value;

        public DHJassInt() : base(null)
        {
        }

        public DHJassInt(string name) : base(name)
        {
        }

        public DHJassInt(string name, int value) : base(name)
        {
            this.Value = value;
        }

        public override int IntValue
        {
            get { return Value; }
        }

        public override string StringValue
        {
            get { return Value.ToString(); }
        }

        public override bool BoolValue
        {
            get { return Value != 0; }
        }

        /// <summary>
        /// The integer as its four-letter rawcode, e.g. 'Hpal'.
        /// </summary>
        public string IDValue
        {
            // Each byte, from highest to lowest, becomes one character, so a value below 2^24
            // begins with '\0' characters: 16706 gives "\0\0AB".
            get
            {
                char[] id = new char[4];
                for (int i = 0; i < 4; i++)
                    id[i] = (char)((Value >> (24 - 8 * i)) & 0xFF);
                return new string(id);
            }
        }

        public override void SetValue(DHJassValue value)
        {
            // Null sets 0. A real source goes through its truncating IntValue, so 2.7 gives 2.
            Value = value == null ? 0 : value.IntValue;
        }

        /// <summary>
        /// A rawcode's characters as the bytes of one integer, the first the highest.
        /// </summary>
        public static int id2int(string id)
        {
            // Each character shifts the result left by one byte and fills the low byte with the
            // low eight bits of its code: "AB" gives 65 * 256 + 66 = 16706. Null or empty gives 0,
            // and beyond four characters the earliest ones are shifted out.
            int result = 0;
            if (id != null)
                foreach (char c in id)
                    result = (result << 8) | (c & 0xFF);
            return result;
        }
    }
}
