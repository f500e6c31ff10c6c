/*
 * The tree Parser builds and its evaluation (precedence and numeric rule: see Parser.cs). A node
 * is known by its token: a literal, constant, variable or operator token, FUNCTION for a call
 * (children are the arguments), ASSIGN (child 0 is the variable or the function head),
 * QUESTIONMARK for the conditional, SEMICOLON for statements, BRACKETOPEN/BRACEOPEN for a group.
 * Evaluation errors (unknown name, wrong argument count, bad operand) are thrown as exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace EvalExp
{
    /// <summary>
    /// ParseError keeps only the message; Parser creates one per failed parse, with code 1 and no
    /// node.
    /// </summary>
    public class ParseError
    {
        public string Message { get; private set; }

        public ParseError(string message, int code, ParseNode node)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Parser adds at most one entry to this list per Parse call.
    /// </summary>
    public class ParseErrors : List<ParseError>
    {
    }

    public class ParseTree
    {
        public ParseErrors Errors { get; } = new ParseErrors();
        /// <summary>
        /// Root is left null after a syntax error, and Eval below turns a null Root into a null
        /// result.
        /// </summary>
        public ParseNode Root { get; set; }
    }

    public class ParseTreeEvaluator : ParseTree
    {
        public Context Context { get; private set; }

        public ParseTreeEvaluator(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// paramlist is handed unchanged to every node's Eval, and the result is the root's value:
        /// for "a := 2; a * 3" that is the last statement's value, 6.0.
        /// </summary>
        public object Eval(object paramlist)
        {
            if (Root == null)
                return null;
            // A call that throws never pops its scope, so the stack goes back to where it started.
            int depth = Context.CurrentStackSize;
            try
            {
                return Root.Eval(this, paramlist);
            }
            catch
            {
                while (Context.CurrentStackSize > depth)
                    Context.PopScope();
                throw;
            }
        }
    }

    public class ParseNode
    {
        public Token Token { get; private set; }
        public List<ParseNode> Nodes { get; } = new List<ParseNode>();

        /// <summary>
        /// Nodes stays mutable because Parser appends children after construction for conditionals,
        /// groups, calls and statement lists.
        /// </summary>
        public ParseNode(Token token, params ParseNode[] nodes)
        {
            Token = token;
            Nodes.AddRange(nodes);
        }

        public object Eval(ParseTreeEvaluator tree, object paramlist)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            Context context = tree.Context;
            string text = Token.Text;
            // These helpers evaluate a child only when they are called, so each case decides which
            // children run and in what order.
            object Arg(int i) => Nodes[i].Eval(tree, paramlist);
            bool Bool(int i) => Convert.ToBoolean(Arg(i), inv);
            double Num(object o) => Convert.ToDouble(o, inv);

            switch (Token.Type)
            {
                // Every statement runs in order, and the value is the last one's, or null when
                // there are none.
                case TokenType.SEMICOLON:
                    object last = null;
                    foreach (ParseNode node in Nodes)
                        last = node.Eval(tree, paramlist);
                    return last;
                case TokenType.BRACKETOPEN:
                case TokenType.BRACEOPEN:
                    return Arg(0);
                case TokenType.BOOLEANLITERAL:
                    return text == "true";
                case TokenType.DECIMALINTEGERLITERAL:
                    string digits = text.TrimEnd('u', 'U', 'l', 'L');
                    // The digits parse as ulong, then Integer picks the type from the value and
                    // the stripped suffix; the suffix is upper-cased, so "5ul" and "5UL" agree.
                    return Integer(ulong.Parse(digits, inv), text.Substring(digits.Length).ToUpper());
                case TokenType.HEXINTEGERLITERAL:
                    // The two-character prefix is skipped and no suffix is passed, so 0xFFFFFFFF
                    // gives uint 4294967295 and 0x10 gives int 16.
                    return Integer(Convert.ToUInt64(text.Substring(2), 16), "");
                case TokenType.REALLITERAL:
                    // Only the last character picks the type: "1.5f" gives float, "1.5m" gives
                    // decimal, and "1.5" or "1.5d" gives double.
                    char suffix = char.ToUpper(text[text.Length - 1]);
                    string number = text.TrimEnd('f', 'F', 'd', 'D', 'm', 'M');
                    if (suffix == 'F')
                        return float.Parse(number, NumberStyles.Float, inv);
                    if (suffix == 'M')
                        return decimal.Parse(number, NumberStyles.Float, inv);
                    return double.Parse(number, NumberStyles.Float, inv);
                case TokenType.STRINGLITERAL:
                    // Drops the enclosing quotes and turns each doubled quote into one, so the
                    // literal "a""b" yields a"b.
                    return text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
                case TokenType.CONSTANT:
                    // Any constant other than e, in either case, gives π.
                    return text.Equals("e", StringComparison.OrdinalIgnoreCase) ? Math.E : Math.PI;
                case TokenType.VARIABLE:
                    Variables scope = context.Find(text);
                    if (scope == null)
                        throw new InvalidOperationException("Variable '" + text + "' is not defined");
                    return scope[text];
                case TokenType.FUNCTION:
                    Function function;
                    // Function names match through the comparer that Context.Reset gives the
                    // dictionary.
                    if (!context.Functions.TryGetValue(text, out function))
                        throw new InvalidOperationException("Function '" + text + "' is not defined");
                    // The argument count is checked before any argument runs; for a function
                    // taking 1 to 3 parameters, a four-argument call fails with "takes 1 to 3
                    // arguments, not 4".
                    if (Nodes.Count < function.MinParameters || Nodes.Count > function.MaxParameters)
                        throw new InvalidOperationException("Function '" + text + "' takes " + function.MinParameters +
                            (function.MaxParameters > function.MinParameters ? " to " + function.MaxParameters : "") +
                            " arguments, not " + Nodes.Count);
                    // Arguments run left to right, and the function also receives this tree, which
                    // gives it the Context.
                    return function.Eval(Nodes.Select(n => n.Eval(tree, paramlist)).ToArray(), tree);
                case TokenType.ASSIGN:
                    Token target = Nodes[0].Token;
                    if (target.Type == TokenType.VARIABLE)
                        return context.Assign(target.Text, Arg(1));
                    // Parser has made sure each child of the head is a variable node, so their
                    // texts become parameter names with null values. The body stays unevaluated
                    // inside the DynamicFunction, which takes as many arguments as there are names
                    // and replaces any function of that name. The definition itself yields null.
                    var parameters = new Variables();
                    foreach (ParseNode p in Nodes[0].Nodes)
                        parameters[p.Token.Text] = null;
                    context.Functions[target.Text] = new DynamicFunction(target.Text, Nodes[1], parameters, parameters.Count, parameters.Count);
                    return null;
                case TokenType.PLUSPLUS:
                case TokenType.MINUSMINUS:
                    // Arg(0) reads the variable first, so ++ on an undefined name throws. The new
                    // value is a double: after x := 1, ++x stores and returns 2.0.
                    return context.Assign(Nodes[0].Token.Text, Num(Arg(0)) + (Token.Type == TokenType.PLUSPLUS ? 1 : -1));
                case TokenType.QUESTIONMARK:
                    // Only the chosen branch is evaluated.
                    return Bool(0) ? Arg(1) : Arg(2);
                case TokenType.PIPEPIPE:
                    // C#'s || and && skip the right operand when the left one decides, so "false
                    // && f(1)" never calls f.
                    return Bool(0) || Bool(1);
                case TokenType.AMPAMP:
                    return Bool(0) && Bool(1);
                case TokenType.NOT:
                    return !Bool(0);
            }
            // A minus with one child is negation and yields a double; a minus with two children
            // falls through to subtraction.
            if (Token.Type == TokenType.MINUS && Nodes.Count == 1)
                return -Num(Arg(0));

            // Both operands of every remaining operator are evaluated, left first.
            object x = Arg(0), y = Arg(1);
            bool numbers = IsNumber(x) && IsNumber(y);
            switch (Token.Type)
            {
                case TokenType.AMP:
                    // Both sides become invariant-culture text, so 1.5 & "x" gives "1.5x".
                    return Convert.ToString(x, inv) + Convert.ToString(y, inv);
                case TokenType.EQUAL:
                    // Two numbers compare as doubles, so 1 = 1.0 is true although Equals(1, 1.0)
                    // is false; otherwise Equals decides, so "1" = 1 is false.
                    return numbers ? Num(x) == Num(y) : Equals(x, y);
                case TokenType.NOTEQUAL:
                    return numbers ? Num(x) != Num(y) : !Equals(x, y);
                case TokenType.LESSTHAN:
                    return Compare(x, y, numbers) < 0;
                case TokenType.LESSEQUAL:
                    return Compare(x, y, numbers) <= 0;
                case TokenType.GREATERTHAN:
                    return Compare(x, y, numbers) > 0;
                case TokenType.GREATEREQUAL:
                    return Compare(x, y, numbers) >= 0;
                case TokenType.PLUS:
                    return Num(x) + Num(y);
                case TokenType.MINUS:
                    return Num(x) - Num(y);
                case TokenType.ASTERIKS:
                    return Num(x) * Num(y);
                case TokenType.SLASH:
                    // Division is done in doubles, so dividing by zero gives infinity or NaN
                    // rather than throwing.
                    return Num(x) / Num(y);
                case TokenType.PERCENT:
                    return Num(x) % Num(y);
                default: // POWER
                    return Math.Pow(Num(x), Num(y));
            }
        }

        // C#'s rule: the first of int, uint, long, ulong that holds the value and the U/L suffix allows.
        private static object Integer(ulong value, string suffix)
        {
            // "3000000000" exceeds int.MaxValue and gives uint; "4294967296" gives long; "5L"
            // skips int and uint and gives long; "5U" gives uint; "5UL" gives ulong.
            bool u = suffix.Contains('U'), l = suffix.Contains('L');
            if (!u && !l && value <= int.MaxValue)
                return (int)value;
            if (!l && value <= uint.MaxValue)
                return (uint)value;
            if (!u && value <= long.MaxValue)
                return (long)value;
            return value;
        }

        private static bool IsNumber(object o)
        {
            // Convert.GetTypeCode gives Empty for null, and Boolean and Char sit below SByte, so
            // null, booleans and chars are not numbers; every integral type, both floating types
            // and decimal are numbers.
            TypeCode code = Convert.GetTypeCode(o);
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        private static int Compare(object x, object y, bool numbers)
        {
            // Two numbers compare as doubles; anything else goes to Comparer.Default, which throws
            // for values that cannot be compared with each other, such as a string against a
            // number.
            return numbers ? Convert.ToDouble(x, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(y, CultureInfo.InvariantCulture))
                : Comparer.Default.Compare(x, y);
        }
    }
}
