using System;
using System.Collections.Generic;
using System.Reflection;
using DotaHIT.Jass.Native;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass
{
    /// <summary>
    /// Runs a map's script: keeps its globals and functions and calls them and the natives.
    /// </summary>
    public class DHJassExecutor
    {
        /// <summary>
        /// Held by every script run, so two runs (a timer's and a chat line's) never overlap.
        /// </summary>
        public static readonly object SyncRoot = new object();
        public static Random randomizer = new Random();
        /// <summary>
        /// The data of the running events, the innermost on top; a run outside any event has an
        /// empty entry.
        /// </summary>
        public static Stack<Dictionary<string, object>> TriggerStack = new Stack<Dictionary<string, object>>();

        internal static Dictionary<string, object> Globals = new Dictionary<string, object>();
        internal static Dictionary<string, DHJassFunction> Functions = new Dictionary<string, DHJassFunction>();
        private static Dictionary<string, Type> natives = new Dictionary<string, Type>();

        static DHJassExecutor()
        {
            foreach (Type t in Assembly.GetExecutingAssembly().GetTypes())
                if (t.Namespace == "DotaHIT.Jass.Native.Functions" && t.IsSubclassOf(typeof(DHJassNativeFunction)) && !t.IsAbstract)
                    natives.Add(t.Name, t);
        }

        /// <summary>
        /// Reads a script and sets its globals, in place of any script read before. The names
        /// of common.j's player states, unit states, alliance settings and controller types
        /// are there too.
        /// </summary>
        public static void Load(string script)
        {
            DHJassParser parser = new DHJassParser(script);
            lock (SyncRoot)
            {
                Functions = parser.Functions;
                Globals = new Dictionary<string, object>();
                foreach (string[] names in new string[][] { playerstate.Names, unitstate.Names, alliancetype.Names, mapcontrol.Names })
                    for (int i = 0; i < names.Length; i++)
                        Globals[names[i]] = new DHJassHandle(names[i], i);
                DHJassFrame frame = new DHJassFrame { Locals = Globals };
                Run(new Dictionary<string, object>(), () =>
                {
                    foreach (DHJassLocal global in parser.Globals)
                        global.Execute(frame);
                });
            }
        }

        /// <summary>
        /// Runs a function of the script outside any event, as the start runs main.
        /// </summary>
        public static void RunFunction(string name)
        {
            Run(new Dictionary<string, object>(), () =>
            {
                if (!TryCallFunction(name, out DHJassValue value))
                    throw new InvalidOperationException("Unknown function '" + name + "'");
            });
        }

        /// <summary>
        /// Calls a function of the script that takes nothing; false when there is none of that
        /// name.
        /// </summary>
        public static bool TryCallFunction(string name, out DHJassValue value)
        {
            DHJassFunction function;
            value = null;
            if (name == null || !Functions.TryGetValue(name, out function))
                return false;
            value = function.Invoke(new DHJassValue[0]);
            return true;
        }

        /// <summary>
        /// One script run: the functions are called in turn with the event's data on the
        /// trigger stack. An error stops the run with a printed message; the program goes on.
        /// </summary>
        internal static void Run(Dictionary<string, object> eventArgs, params DHJassFunction[] functions)
        {
            Run(eventArgs, () =>
            {
                foreach (DHJassFunction function in functions)
                    function.Invoke(new DHJassValue[0]);
            });
        }

        private static void Run(Dictionary<string, object> eventArgs, Action body)
        {
            lock (SyncRoot)
            {
                TriggerStack.Push(eventArgs);
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Script error: " + ex.Message);
                }
                finally
                {
                    TriggerStack.Pop();
                }
            }
        }

        /// <summary>
        /// Calls a function of the script, else the native of that name.
        /// </summary>
        internal static DHJassValue Call(string name, IList<DHJassValue> values)
        {
            DHJassFunction function;
            if (Functions.TryGetValue(name, out function))
                return function.Invoke(values);
            Type native;
            if (natives.TryGetValue(name, out native))
                return ((DHJassNativeFunction)Activator.CreateInstance(native)).Call(values);
            throw new InvalidOperationException("Unknown function '" + name + "'");
        }

        /// <summary>
        /// A new variable of a script type: integer, real, string, boolean, code, else a handle.
        /// </summary>
        internal static DHJassValue NewValue(string type, string name)
        {
            switch (type)
            {
                case "integer":
                    return new DHJassInt(name);
                case "real":
                    return new DHJassReal(name);
                case "string":
                    return new DHJassString(name);
                case "boolean":
                    return new DHJassBoolean(name);
                case "code":
                    return new DHJassCode(name);
                default:
                    return new DHJassHandle(name);
            }
        }

        internal static object NewVariable(string type, string name, bool isArray, DHJassExpression value, DHJassFrame frame)
        {
            if (isArray)
                return new DHJassArray(type);
            DHJassValue variable = NewValue(type, name);
            if (value != null)
                variable.SetValue(value.Evaluate(frame));
            return variable;
        }
    }
}
