using System.Collections.Generic;
using DotaHIT.Jass.Native.Events;

namespace DotaHIT.Jass.Types
{
    /// <summary>
    /// A function of the script.
    /// </summary>
    public class DHJassFunction
    {
        public readonly string Name;
        internal readonly List<KeyValuePair<string, string>> Parameters = new List<KeyValuePair<string, string>>();
        internal string ReturnType = "nothing";
        internal List<DHJassStatement> Body;

        internal DHJassFunction(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Runs the function with the given arguments, each converted to its parameter's type;
        /// gives its return value converted to its return type, or null.
        /// </summary>
        internal DHJassValue Invoke(IList<DHJassValue> values)
        {
            DHJassFrame frame = new DHJassFrame();
            for (int i = 0; i < Parameters.Count; i++)
            {
                DHJassValue parameter = DHJassExecutor.NewValue(Parameters[i].Key, Parameters[i].Value);
                parameter.SetValue(i < values.Count ? values[i] : null);
                frame.Locals[parameter.Name] = parameter;
            }
            DHJassStatement.ExecuteBlock(Body, frame);
            if (ReturnType == "nothing")
                return null;
            DHJassValue result = DHJassExecutor.NewValue(ReturnType, null);
            result.SetValue(frame.ReturnValue);
            return result;
        }

        /// <summary>
        /// Runs the function as the handler of an event, with the event's data on the trigger stack.
        /// </summary>
        public void Callback(object sender, DHJassEventArgs e)
        {
            DHJassExecutor.Run(e.args, this);
        }
    }
}
