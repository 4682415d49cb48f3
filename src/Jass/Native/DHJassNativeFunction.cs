using System.Collections.Generic;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native
{
    /// <summary>
    /// A native of the script language. Its constructor names its arguments through
    /// CreateArguments; Run reads them from args and gives the call's value (null: nothing).
    /// </summary>
    public abstract class DHJassNativeFunction
    {
        private readonly List<DHJassValue> arguments = new List<DHJassValue>();
        protected readonly Dictionary<string, DHJassValue> args = new Dictionary<string, DHJassValue>();

        protected void CreateArguments(params DHJassValue[] arguments)
        {
            foreach (DHJassValue argument in arguments)
            {
                this.arguments.Add(argument);
                args[argument.Name] = argument;
            }
        }

        protected abstract DHJassValue Run();

        /// <summary>
        /// Takes a call's values in order, each converted to its argument's type, and runs.
        /// </summary>
        internal DHJassValue Call(IList<DHJassValue> values)
        {
            for (int i = 0; i < arguments.Count && i < values.Count; i++)
                arguments[i].SetValue(values[i]);
            return Run();
        }
    }
}
