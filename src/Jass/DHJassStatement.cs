/*
 * Statement nodes and the runtime pieces they run on. A function body is a list of statements that
 * ExecuteBlock runs against one DHJassFrame. Each statement returns a DHJassFlow, and anything
 * other than Next stops the current block and travels outward: a loop takes ExitLoop, and the
 * caller handles Return. Variables live in the frame's Locals as DHJassValue or DHJassArray
 * objects. DHJassLocal creates them through DHJassExecutor.NewVariable, and DHJassFrame.Find finds
 * them so they can be changed in place.
 */
using System;
using System.Collections.Generic;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass
{
    /// <summary>
    /// Next goes on to the following statement, while ExitLoop and Return unwind the blocks above
    /// them.
    /// </summary>
    internal enum DHJassFlow
    {
        Next,
        ExitLoop,
        Return
    }

    /// <summary>
    /// The locals of one running function and its return value.
    /// </summary>
    internal class DHJassFrame
    {
        /// <summary>
        /// Plain variables are stored as DHJassValue and arrays as DHJassArray, and Find tells them
        /// apart by type.
        /// </summary>
        public Dictionary<string, object> Locals = new Dictionary<string, object>();
        /// <summary>
        /// Stays null until a return with a value runs.
        /// </summary>
        public DHJassValue ReturnValue;

        /// <summary>
        /// A local, else a global: the variable, or the element of an array at the index.
        /// </summary>
        public DHJassValue Find(string name, DHJassExpression index)
        {
            object variable;
            // Locals are searched first, so a local hides a global with the same name.
            if (!Locals.TryGetValue(name, out variable) && !DHJassExecutor.Globals.TryGetValue(name, out variable))
                throw new InvalidOperationException("Unknown variable '" + name + "'");
            // With an index, the index expression is evaluated in this frame and its IntValue
            // picks the element. Naming an array without an index, or indexing a plain variable,
            // leaves value null, and Find throws.
            DHJassValue value = index == null ? variable as DHJassValue : (variable as DHJassArray)?[index.Evaluate(this).IntValue];
            if (value == null)
                throw new InvalidOperationException("'" + name + "' is " + (index == null ? "an array" : "not an array"));
            return value;
        }
    }

    /// <summary>
    /// An array variable: elements of one type, each the type's default until set.
    /// </summary>
    internal class DHJassArray
    {
        private readonly string type;
        /// <summary>
        /// Sparse: only indexes that have been read have entries.
        /// </summary>
        private readonly Dictionary<int, DHJassValue> items = new Dictionary<int, DHJassValue>();

        public DHJassArray(string type)
        {
            this.type = type;
        }

        public DHJassValue this[int index]
        {
            get
            {
                DHJassValue item;
                // A missing element is created with the type's default from
                // DHJassExecutor.NewValue and then stored. So any index, even a negative one,
                // reads as a default and keeps that element afterward.
                if (!items.TryGetValue(index, out item))
                    items.Add(index, item = DHJassExecutor.NewValue(type, null));
                return item;
            }
        }
    }

    internal abstract class DHJassStatement
    {
        public abstract DHJassFlow Execute(DHJassFrame frame);

        /// <summary>
        /// Runs the statements in order and stops at the first one that does not return Next,
        /// passing its flow up. An empty block gives Next.
        /// </summary>
        public static DHJassFlow ExecuteBlock(List<DHJassStatement> block, DHJassFrame frame)
        {
            foreach (DHJassStatement statement in block)
            {
                DHJassFlow flow = statement.Execute(frame);
                if (flow != DHJassFlow.Next)
                    return flow;
            }
            return DHJassFlow.Next;
        }
    }

    internal class DHJassLocal : DHJassStatement
    {
        public string Type, Name;
        public bool IsArray;
        public DHJassExpression Value;

        public override DHJassFlow Execute(DHJassFrame frame)
        {
            // Running a declaration again, as inside a loop, replaces the local with a fresh
            // variable.
            frame.Locals[Name] = DHJassExecutor.NewVariable(Type, Name, IsArray, Value, frame);
            return DHJassFlow.Next;
        }
    }

    internal class DHJassSet : DHJassStatement
    {
        public string Name;
        public DHJassExpression Index, Value;

        public override DHJassFlow Execute(DHJassFrame frame)
        {
            // The target, including any index, is found before the value is evaluated. SetValue
            // then converts the value into the target's own type, so the variable object keeps its
            // class.
            frame.Find(Name, Index).SetValue(Value.Evaluate(frame));
            return DHJassFlow.Next;
        }
    }

    internal class DHJassCall : DHJassStatement
    {
        public DHJassCallExpression Call;

        public override DHJassFlow Execute(DHJassFrame frame)
        {
            // The call's result is dropped.
            Call.Evaluate(frame);
            return DHJassFlow.Next;
        }
    }

    internal class DHJassIf : DHJassStatement
    {
        public List<KeyValuePair<DHJassExpression, List<DHJassStatement>>> Branches = new List<KeyValuePair<DHJassExpression, List<DHJassStatement>>>();
        public List<DHJassStatement> Else = new List<DHJassStatement>();

        public override DHJassFlow Execute(DHJassFrame frame)
        {
            // Conditions are tried in order and only the first true branch runs. With no match the
            // Else block runs; when the source had no else, that block is empty and gives Next.
            foreach (KeyValuePair<DHJassExpression, List<DHJassStatement>> branch in Branches)
                if (branch.Key.Evaluate(frame).BoolValue)
                    return ExecuteBlock(branch.Value, frame);
            return ExecuteBlock(Else, frame);
        }
    }

    internal class DHJassLoop : DHJassStatement
    {
        public List<DHJassStatement> Body;

        public override DHJassFlow Execute(DHJassFrame frame)
        {
            // ExitLoop ends only this loop and becomes Next, so the enclosing block goes on.
            // Return passes straight through. A body that yields neither repeats forever.
            while (true)
            {
                DHJassFlow flow = ExecuteBlock(Body, frame);
                if (flow == DHJassFlow.ExitLoop)
                    return DHJassFlow.Next;
                if (flow == DHJassFlow.Return)
                    return flow;
            }
        }
    }

    internal class DHJassExitWhen : DHJassStatement
    {
        public DHJassExpression Condition;

        public override DHJassFlow Execute(DHJassFrame frame)
        {
            // ExitLoop propagates through any enclosing if blocks up to the nearest loop.
            return Condition.Evaluate(frame).BoolValue ? DHJassFlow.ExitLoop : DHJassFlow.Next;
        }
    }

    internal class DHJassReturn : DHJassStatement
    {
        public DHJassExpression Value;

        public override DHJassFlow Execute(DHJassFrame frame)
        {
            // A return without a value leaves ReturnValue as it was.
            if (Value != null)
                frame.ReturnValue = Value.Evaluate(frame);
            return DHJassFlow.Return;
        }
    }
}
