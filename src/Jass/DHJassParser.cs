/*
 * Turns script text into global declarations and a name-to-function table, all within the
 * constructor. Tokenize first cuts the whole text into tokens, each stamped with its line. It
 * turns literals into ready values and each line end or comment into a NewLine token. The
 * constructor then walks the tokens with one cursor, pos, through Peek, Accept and Expect, handing
 * each globals section and function to recursive-descent readers for declarations, statements and
 * expressions. Native and type lines are skipped, and every syntax fault comes out as a
 * FormatException that names the script line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DotaHIT.Core.Resources;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass
{
    /// <summary>
    /// Reads a script's text into its globals and functions.
    /// </summary>
    internal class DHJassParser
    {
        private class Token
        {
            /// <summary>
            /// A word, an operator or NewLine; for a literal, a text that none of them can be.
            /// </summary>
            public string Text;
            /// <summary>
            /// Set only for number, rawcode and string tokens. ParseUnary tells literals apart by
            /// this field, not by Text.
            /// </summary>
            public DHJassValue Literal;
            /// <summary>
            /// The script line the token starts on, which Error reports.
            /// </summary>
            public int Line;
        }

        /// <summary>
        /// Line ends and // comments both become this token, and statements are separated by it.
        /// </summary>
        private const string NewLine = "\n";
        /// <summary>
        /// Two-character operators come before their one-character prefixes, because Tokenize takes
        /// the first entry that matches. Otherwise "==" would split into "=" and "=".
        /// </summary>
        private static readonly string[] Operators = { "==", "!=", "<=", ">=", "<", ">", "=", "+", "-", "*", "/", "(", ")", "[", "]", "," };

        private readonly List<Token> tokens = new List<Token>();
        /// <summary>
        /// Index of the next unread token. The readers only ever move it forward.
        /// </summary>
        private int pos;

        /// <summary>
        /// Filled in source order by ParseGlobals. The same DHJassLocal type also serves local
        /// declarations.
        /// </summary>
        public readonly List<DHJassLocal> Globals = new List<DHJassLocal>();
        /// <summary>
        /// Keyed by function name, so a later function with the same name replaces an earlier one.
        /// </summary>
        public readonly Dictionary<string, DHJassFunction> Functions = new Dictionary<string, DHJassFunction>();

        public DHJassParser(string script)
        {
            Tokenize(script);
            // Each pass reads one top-level item, and Peek turns null only after the last token.
            while (Peek != null)
            {
                if (Accept(NewLine))
                    continue;
                // An optional leading "constant" is dropped, so "constant native" is skipped just
                // like "native".
                Accept("constant");
                if (Accept("globals"))
                    ParseGlobals();
                else if (Accept("function"))
                    ParseFunction();
                else if (Accept("native") || Accept("type"))
                    SkipLine();
                else
                    throw Error("unexpected '" + Peek + "'");
            }
        }

        private string Peek
        {
            // Null past the end, which every reading loop checks so it stops at the end of input.
            get { return pos < tokens.Count ? tokens[pos].Text : null; }
        }

        /// <summary>
        /// Consumes the next token only on an exact text match. On a mismatch pos stays where it
        /// is, so callers can try several words in turn.
        /// </summary>
        private bool Accept(string text)
        {
            if (Peek != text)
                return false;
            pos++;
            return true;
        }

        private void Expect(string text)
        {
            if (!Accept(text))
                throw Error("expected '" + (text == NewLine ? "end of line" : text) + "' but found '" + (Peek == NewLine ? "end of line" : Peek) + "'");
        }

        /// <summary>
        /// Any token whose text starts with a letter or underscore is taken as a name, keywords
        /// included. Literal tokens fail this test because their text starts with "(", and so does
        /// the end of input.
        /// </summary>
        private string Name()
        {
            string name = Peek;
            if (name == null || !(char.IsLetter(name[0]) || name[0] == '_'))
                throw Error("expected a name but found '" + name + "'");
            pos++;
            return name;
        }

        private void SkipLine()
        {
            // Stops after consuming the NewLine, or at the end of input.
            while (Peek != null && !Accept(NewLine))
                pos++;
        }

        private Exception Error(string message)
        {
            // Reports the line of the token at the cursor. Past the end it uses the last token's
            // line, and with no tokens at all it uses 1.
            int line = pos < tokens.Count ? tokens[pos].Line : (tokens.Count > 0 ? tokens[tokens.Count - 1].Line : 1);
            return new FormatException("Script line " + line + ": " + message);
        }

        /// <summary>
        /// Called just after "globals", which must end its line, as must each declaration inside
        /// the section. Blank lines are skipped and a leading "constant" is dropped.
        /// </summary>
        private void ParseGlobals()
        {
            Expect(NewLine);
            while (!Accept("endglobals"))
            {
                // Reaching the end of input without endglobals is an error, not a silent stop.
                if (Peek == null)
                    throw Error("missing endglobals");
                if (Accept(NewLine))
                    continue;
                Accept("constant");
                Globals.Add(ParseDeclaration());
                Expect(NewLine);
            }
        }

        /// <summary>
        /// Reads "type [array] name [= expression]". The initial value is kept as an unevaluated
        /// expression and only runs when the declaration executes.
        /// </summary>
        private DHJassLocal ParseDeclaration()
        {
            DHJassLocal declaration = new DHJassLocal { Type = Name() };
            declaration.IsArray = Accept("array");
            declaration.Name = Name();
            if (Accept("="))
                declaration.Value = ParseExpression();
            return declaration;
        }

        /// <summary>
        /// Reads "name takes ... returns type" and then the body up to endfunction. Parameters are
        /// stored in order as type-name pairs. "takes nothing" leaves them empty, and "returns
        /// nothing" stores the word nothing as ReturnType.
        /// </summary>
        private void ParseFunction()
        {
            DHJassFunction function = new DHJassFunction(Name());
            Expect("takes");
            if (!Accept("nothing"))
                do
                {
                    string type = Name();
                    function.Parameters.Add(new KeyValuePair<string, string>(type, Name()));
                }
                while (Accept(","));
            Expect("returns");
            function.ReturnType = Name();
            Expect(NewLine);
            function.Body = ParseBlock("endfunction");
            Expect("endfunction");
            Functions[function.Name] = function;
        }

        /// <summary>
        /// Reads statements up to one of the given words, which is left to the caller.
        /// </summary>
        private List<DHJassStatement> ParseBlock(params string[] ends)
        {
            List<DHJassStatement> block = new List<DHJassStatement>();
            // Blank lines are skipped, and every statement must be followed by a NewLine.
            while (Array.IndexOf(ends, Peek) < 0)
            {
                // At the end of input the error names the last end word. So a branch of an if
                // reports "missing endif", even though elseif and else would also end it.
                if (Peek == null)
                    throw Error("missing " + ends[ends.Length - 1]);
                if (!Accept(NewLine))
                {
                    block.Add(ParseStatement());
                    Expect(NewLine);
                }
            }
            return block;
        }

        /// <summary>
        /// Picks the statement form by its first keyword. A local declaration becomes the same
        /// DHJassLocal that a global uses.
        /// </summary>
        private DHJassStatement ParseStatement()
        {
            if (Accept("local"))
                return ParseDeclaration();
            if (Accept("set"))
            {
                DHJassSet set = new DHJassSet { Name = Name() };
                if (Accept("["))
                {
                    set.Index = ParseExpression();
                    Expect("]");
                }
                Expect("=");
                set.Value = ParseExpression();
                return set;
            }
            if (Accept("call"))
                return new DHJassCall { Call = ParseCall(Name()) };
            if (Accept("if"))
            {
                DHJassIf statement = new DHJassIf();
                // Each condition and its block become one branch, kept in order. A block stops at
                // the next elseif, else or endif, and this loop then consumes that word.
                do
                {
                    DHJassExpression condition = ParseExpression();
                    Expect("then");
                    statement.Branches.Add(new KeyValuePair<DHJassExpression, List<DHJassStatement>>(condition, ParseBlock("elseif", "else", "endif")));
                }
                while (Accept("elseif"));
                // Without an else, the Else list stays empty.
                if (Accept("else"))
                    statement.Else = ParseBlock("endif");
                Expect("endif");
                return statement;
            }
            if (Accept("loop"))
            {
                DHJassLoop loop = new DHJassLoop { Body = ParseBlock("endloop") };
                Expect("endloop");
                return loop;
            }
            if (Accept("exitwhen"))
                return new DHJassExitWhen { Condition = ParseExpression() };
            if (Accept("return"))
                return new DHJassReturn { Value = Peek == NewLine ? null : ParseExpression() };
            throw Error("unexpected '" + Peek + "'");
        }

        /// <summary>
        /// Called with the name already read. "()" gives no arguments; otherwise comma-separated
        /// expressions are read up to ")".
        /// </summary>
        private DHJassCallExpression ParseCall(string name)
        {
            DHJassCallExpression call = new DHJassCallExpression { Name = name };
            Expect("(");
            if (!Accept(")"))
            {
                do
                    call.Arguments.Add(ParseExpression());
                while (Accept(","));
                Expect(")");
            }
            return call;
        }

        // Precedence from the loosest: or, and, comparisons, + -, * /, unary - and not.
        private static readonly string[][] Levels =
        {
            new[] { "or" }, new[] { "and" }, new[] { "==", "!=", "<", "<=", ">", ">=" }, new[] { "+", "-" }, new[] { "*", "/" }
        };

        /// <summary>
        /// Precedence climbing. The level indexes Levels; each level reads its operands from the
        /// next tighter level, and the last level falls through to ParseUnary. The while loop makes
        /// each level left-associative: "8 - 3 - 2" builds (8 - 3) - 2 and evaluates to 3. In "1 +
        /// 2 * 3", level 3 reads 1 and accepts "+", then level 4 reads 2 * 3 whole, giving 1 + (2 *
        /// 3).
        /// </summary>
        private DHJassExpression ParseExpression(int level = 0)
        {
            if (level == Levels.Length)
                return ParseUnary();
            DHJassExpression left = ParseExpression(level + 1);
            string op;
            // Array.Find calls Accept on each operator of the level and stops at the first match,
            // so exactly one token is consumed whenever op is not null.
            while ((op = Array.Find(Levels[level], Accept)) != null)
                left = new DHJassBinary { Operator = op, Left = left, Right = ParseExpression(level + 1) };
            return left;
        }

        /// <summary>
        /// "-" and "not" read their operand by calling ParseUnary again, so they bind tighter than
        /// any binary operator: "-2 * 3" reads as (-2) * 3.
        /// </summary>
        private DHJassExpression ParseUnary()
        {
            if (Accept("-"))
                return new DHJassUnary { Operator = "-", Operand = ParseUnary() };
            if (Accept("not"))
                return new DHJassUnary { Operator = "not", Operand = ParseUnary() };
            if (Accept("("))
            {
                DHJassExpression inner = ParseExpression();
                Expect(")");
                return inner;
            }
            // Literal tokens are checked before the words, since their text can never equal a
            // keyword.
            if (pos < tokens.Count && tokens[pos].Literal != null)
                return new DHJassConstant { Value = tokens[pos++].Literal };
            if (Accept("true") || Accept("false"))
                return new DHJassConstant { Value = new DHJassBoolean(null, tokens[pos - 1].Text == "true") };
            if (Accept("null"))
                return new DHJassConstant { Value = new DHJassHandle() };
            // "function Name" gives a code reference, which is resolved only when it is evaluated.
            if (Accept("function"))
                return new DHJassCodeReference { Name = Name() };
            string name = Name();
            // A name followed directly by "(" is a call. Otherwise it is a variable with an
            // optional index.
            if (Peek == "(")
                return ParseCall(name);
            DHJassVariable variable = new DHJassVariable { Name = name };
            if (Accept("["))
            {
                variable.Index = ParseExpression();
                Expect("]");
            }
            return variable;
        }

        private void Tokenize(string script)
        {
            // line counts from 1 and is stamped on every token.
            int i = 0, line = 1;
            while (i < script.Length)
            {
                char c = script[i];
                int start = i;
                // A line end and a // comment both run to the next '\n': i jumps there, one
                // NewLine is added, and i++ steps past it. For a comment on the last line, IndexOf
                // gives -1, so i goes to the end of the text instead.
                if (c == '\n' || (c == '/' && i + 1 < script.Length && script[i + 1] == '/'))
                {
                    i = script.IndexOf('\n', i);
                    if (i < 0)
                        i = script.Length;
                    Add(NewLine, null, line++);
                    i++;
                }
                else if (char.IsWhiteSpace(c))
                    i++;
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < script.Length && (char.IsLetterOrDigit(script[i]) || script[i] == '_'))
                        i++;
                    Add(script.Substring(start, i - start), null, line);
                }
                else if (char.IsDigit(c) || c == '$' || (c == '.' && i + 1 < script.Length && char.IsDigit(script[i + 1])))
                {
                    i++;
                    while (i < script.Length && (char.IsLetterOrDigit(script[i]) || script[i] == '.'))
                        i++;
                    string number = script.Substring(start, i - start);
                    Add(number, ParseNumber(number, line), line);
                }
                else if (c == '\'')
                {
                    // Everything between single quotes, with no escapes, becomes an integer
                    // through id2int.
                    int end = script.IndexOf('\'', i + 1);
                    if (end < 0)
                        throw new FormatException("Script line " + line + ": unclosed rawcode");
                    string rawcode = script.Substring(i + 1, end - i - 1);
                    i = end + 1;
                    Add(rawcode, new DHJassInt(null, DHJassInt.id2int(rawcode)), line);
                }
                else if (c == '"')
                {
                    // The escapes n, t and r give control characters, and any other escaped
                    // character stands for itself, so \" puts a quote into the text. Line ends
                    // inside the string still advance line.
                    StringBuilder text = new StringBuilder();
                    for (i++; i < script.Length && script[i] != '"'; i++)
                    {
                        if (script[i] == '\\' && i + 1 < script.Length)
                        {
                            char escaped = script[++i];
                            text.Append(escaped == 'n' ? '\n' : escaped == 't' ? '\t' : escaped == 'r' ? '\r' : escaped);
                        }
                        else
                            text.Append(script[i]);
                        if (script[i] == '\n')
                            line++;
                    }
                    // After the loop, i sits on the closing quote unless the input ran out, and
                    // the post-increment steps over that quote.
                    if (i++ >= script.Length)
                        throw new FormatException("Script line " + line + ": unclosed string");
                    string value = text.ToString();
                    // A text starting with TRIGSTR_ is replaced by what DHSTRINGS.GetTriggerString
                    // returns for it, before it becomes the literal.
                    if (value.StartsWith("TRIGSTR_"))
                        value = DHSTRINGS.GetTriggerString(value);
                    Add(value, new DHJassString(null, value), line);
                }
                else
                {
                    // Matching follows the order of Operators, so the longer operators win. Any
                    // other character is an error.
                    string op = Array.Find(Operators, o => string.CompareOrdinal(script, i, o, 0, o.Length) == 0);
                    if (op == null)
                        throw new FormatException("Script line " + line + ": unexpected '" + c + "'");
                    i += op.Length;
                    Add(op, null, line);
                }
            }
            // A final NewLine lets the last statement end properly even when the text has no
            // trailing line end.
            Add(NewLine, null, line);
        }

        private void Add(string text, DHJassValue literal, int line)
        {
            // A string literal holding endif gets the text "(literal endif)". It therefore never
            // matches that keyword in Accept, and Name() rejects it.
            tokens.Add(new Token { Text = literal == null ? text : "(literal " + text + ")", Literal = literal, Line = line });
        }

        /// <summary>
        /// Integers in decimal, $ or 0x hexadecimal, or octal after a leading 0; reals with a point.
        /// </summary>
        private static DHJassValue ParseNumber(string number, int line)
        {
            try
            {
                // The checks run in order. A point makes a real before any prefix is looked at. 0x
                // is tested before the octal rule, which would otherwise reject "0x1F". A lone "0"
                // has length 1 and is read as decimal. For example, "017" is octal 15 and "$10" is
                // 16.
                if (number.Contains("."))
                    return new DHJassReal(null, double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture));
                // Hex and octal are parsed as unsigned and then cast, so eight hex digits can fill
                // all 32 bits.
                if (number.StartsWith("$"))
                    return new DHJassInt(null, (int)Convert.ToUInt32(number.Substring(1), 16));
                if (number.StartsWith("0x") || number.StartsWith("0X"))
                    return new DHJassInt(null, (int)Convert.ToUInt32(number.Substring(2), 16));
                if (number.Length > 1 && number[0] == '0')
                    return new DHJassInt(null, (int)Convert.ToUInt32(number, 8));
                return new DHJassInt(null, (int)uint.Parse(number, CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                // Every parse failure becomes one FormatException with the line. This covers
                // "1.2.3", a letter in a decimal such as "12ab", and a value too large for 32
                // bits.
                throw new FormatException("Script line " + line + ": bad number '" + number + "'");
            }
        }
    }
}
