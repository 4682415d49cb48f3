/*
 * Expression tree nodes, built by the parser and evaluated against a DHJassFrame, which holds the
 * locals; globals and functions come from DHJassExecutor. Evaluate returns a DHJassValue.
 * Constants and variables hand back objects that they or the frame already hold, while calls and
 * operators build new unnamed values. Operators choose their result type from the runtime classes
 * of their operands, which they read through IntValue, RealValue, BoolValue, StringValue or
 * CodeValue.
 */
using System;
using System.Collections.Generic;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass
{
    /// <summary>
    /// An expression of the script. Its value is only read: whoever keeps it copies it into a
    /// variable of its own.
    /// </summary>
    internal abstract class DHJassExpression
    {
        public abstract DHJassValue Evaluate(DHJassFrame frame);
    }

    internal class DHJassConstant : DHJassExpression
    {
        public DHJassValue Value;

        /// <summary>
        /// The parser builds the value once, and every evaluation hands back that same object.
        /// </summary>
        public override DHJassValue Evaluate(DHJassFrame frame)
        {
            return Value;
        }
    }

    internal class DHJassVariable : DHJassExpression
    {
        public string Name;
        public DHJassExpression Index;

        /// <summary>
        /// Returns the stored variable or array element itself, so DHJassSet can write through it.
        /// DHJassFrame.Find decides the lookup order and the errors.
        /// </summary>
        public override DHJassValue Evaluate(DHJassFrame frame)
        {
            return frame.Find(Name, Index);
        }
    }

    internal class DHJassCodeReference : DHJassExpression
    {
        public string Name;

        /// <summary>
        /// The function is looked up only when the expression is evaluated, and an unknown name
        /// throws InvalidOperationException at that point.
        /// </summary>
        public override DHJassValue Evaluate(DHJassFrame frame)
        {
            DHJassFunction function;
            if (!DHJassExecutor.Functions.TryGetValue(Name, out function))
                throw new InvalidOperationException("Unknown function '" + Name + "'");
            return new DHJassCode(null, function);
        }
    }

    internal class DHJassCallExpression : DHJassExpression
    {
        public string Name;
        public List<DHJassExpression> Arguments = new List<DHJassExpression>();

        /// <summary>
        /// A call that gives nothing reads as null.
        /// </summary>
        public override DHJassValue Evaluate(DHJassFrame frame)
        {
            // All arguments are evaluated left to right before the call is made.
            List<DHJassValue> values = Arguments.ConvertAll(argument => argument.Evaluate(frame));
            return DHJassExecutor.Call(Name, values) ?? new DHJassHandle();
        }
    }

    internal class DHJassUnary : DHJassExpression
    {
        public string Operator;
        public DHJassExpression Operand;

        /// <summary>
        /// "not" negates BoolValue, and any other operator is taken as minus. Minus keeps a real as
        /// a real and turns everything else into an int, so negating the boolean true gives the int
        /// -1.
        /// </summary>
        public override DHJassValue Evaluate(DHJassFrame frame)
        {
            DHJassValue value = Operand.Evaluate(frame);
            if (Operator == "not")
                return new DHJassBoolean(null, !value.BoolValue);
            if (value is DHJassReal)
                return new DHJassReal(null, -value.RealValue);
            return new DHJassInt(null, -value.IntValue);
        }
    }

    internal class DHJassBinary : DHJassExpression
    {
        public string Operator;
        public DHJassExpression Left, Right;

        public override DHJassValue Evaluate(DHJassFrame frame)
        {
            DHJassValue a = Left.Evaluate(frame);
            // "and" and "or" short-circuit. When the left side already decides the result, Right
            // is never evaluated, so a call on the right does not run. Otherwise the result is
            // simply the right side's BoolValue.
            if (Operator == "and" && !a.BoolValue)
                return new DHJassBoolean(null, false);
            if (Operator == "or" && a.BoolValue)
                return new DHJassBoolean(null, true);
            DHJassValue b = Right.Evaluate(frame);
            // One real operand makes arithmetic and equality real: 1 + 2.5 gives the real 3.5.
            // With two ints, 7 / 2 stays the int 3, because C# int division truncates toward zero.
            bool real = a is DHJassReal || b is DHJassReal;
            switch (Operator)
            {
                case "and":
                case "or":
                    return new DHJassBoolean(null, b.BoolValue);
                // A string on either side makes + join the StringValues, so "n" + 5 gives "n5".
                case "+":
                    if (a is DHJassString || b is DHJassString)
                        return new DHJassString(null, a.StringValue + b.StringValue);
                    return real ? (DHJassValue)new DHJassReal(null, a.RealValue + b.RealValue) : new DHJassInt(null, a.IntValue + b.IntValue);
                case "-":
                    return real ? (DHJassValue)new DHJassReal(null, a.RealValue - b.RealValue) : new DHJassInt(null, a.IntValue - b.IntValue);
                case "*":
                    return real ? (DHJassValue)new DHJassReal(null, a.RealValue * b.RealValue) : new DHJassInt(null, a.IntValue * b.IntValue);
                // Int division by zero throws DivideByZeroException, while real division by zero
                // gives an infinity.
                case "/":
                    return real ? (DHJassValue)new DHJassReal(null, a.RealValue / b.RealValue) : new DHJassInt(null, a.IntValue / b.IntValue);
                case "==":
                    return new DHJassBoolean(null, AreEqual(a, b, real));
                case "!=":
                    return new DHJassBoolean(null, !AreEqual(a, b, real));
                // Every ordering comparison reads RealValue, whatever the operand types.
                case "<":
                    return new DHJassBoolean(null, a.RealValue < b.RealValue);
                case "<=":
                    return new DHJassBoolean(null, a.RealValue <= b.RealValue);
                case ">":
                    return new DHJassBoolean(null, a.RealValue > b.RealValue);
                // Of the parser's operators, only ">=" reaches this branch.
                default:
                    return new DHJassBoolean(null, a.RealValue >= b.RealValue);
            }
        }

        /// <summary>
        /// The checks run in order. A string on either side compares texts. Otherwise code on
        /// either side compares CodeValue. Otherwise reals or ints are compared, depending on real.
        /// </summary>
        private static bool AreEqual(DHJassValue a, DHJassValue b, bool real)
        {
            if (a is DHJassString || b is DHJassString)
                return a.StringValue == b.StringValue;
            if (a is DHJassCode || b is DHJassCode)
                return a.CodeValue == b.CodeValue;
            if (real)
                return a.RealValue == b.RealValue;
            return a.IntValue == b.IntValue;
        }
    }
}
