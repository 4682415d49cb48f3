using DotaHIT.Jass.Native.Types;

namespace DotaHIT.Jass.Types
{
    /// <summary>
    /// A value or variable of the script; each type reads the others' values through these
    /// conversions.
    /// </summary>
    public abstract class DHJassValue
    {
        public string Name;

        protected DHJassValue(string name)
        {
            this.Name = name;
        }

        public virtual int IntValue
        {
            get { return 0; }
        }

        public virtual double RealValue
        {
            get { return IntValue; }
        }

        public virtual string StringValue
        {
            get { return null; }
        }

        public virtual bool BoolValue
        {
            get { return false; }
        }

        /// <summary>
        /// The object that a handle number names; null for 0, for a number nothing has, and for
        /// values that are not handles.
        /// </summary>
        public virtual agent HandleValue
        {
            get { return null; }
        }

        public virtual DHJassFunction CodeValue
        {
            get { return null; }
        }

        /// <summary>
        /// Takes another value converted to this one's type; null gives the type's default.
        /// </summary>
        public abstract void SetValue(DHJassValue value);

        /// <summary>
        /// A new variable of the same type and value.
        /// </summary>
        public DHJassValue Copy(string name)
        {
            DHJassValue copy = (DHJassValue)MemberwiseClone();
            copy.Name = name;
            return copy;
        }
    }
}
