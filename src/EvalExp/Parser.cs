/*
 * Recursive-descent parser over Scanner's tokens. Precedence, lowest first:
 *   ;  then  :=  (right)  then  ?:  (right)  then  ||  then  &&  then  = != <> < <= > >=  then
 *   &  then  + -  then  * / %  then unary - ! and prefix ++ -- (on a variable)  then  ^ (right,
 *   so -2^2 is -4)  then literals, Pi/e, variables, calls, ( expression ) and { statements }.
 * Numeric rule: a literal keeps its own type (int/uint/long/ulong like C#, F float, M decimal,
 * otherwise double), but every arithmetic operator converts its operands to double and gives a
 * double, so 7/2 is 3.5 and 2^3 is 8.0. Comparisons of two numbers compare them as doubles.
 * The first syntax error stops parsing and becomes one ParseError.
 */
using System;
using System.Linq;

namespace EvalExp
{
    public class Parser
    {
        /// <summary>
        /// Thrown only inside the parser, to unwind from any depth to the catch in Parse; it never
        /// leaves Parse.
        /// </summary>
        private class SyntaxError : Exception
        {
            public SyntaxError(string message) : base(message) { }
        }

        /// <summary>
        /// One row per binary level, lowest first; Binary(i) reads its operands through Binary(i +
        /// 1), and the operands of the last row come from Unary.
        /// </summary>
        private static readonly TokenType[][] Levels =
        {
            new[] { TokenType.PIPEPIPE },
            new[] { TokenType.AMPAMP },
            new[] { TokenType.EQUAL, TokenType.NOTEQUAL, TokenType.LESSTHAN, TokenType.LESSEQUAL, TokenType.GREATERTHAN, TokenType.GREATEREQUAL },
            new[] { TokenType.AMP },
            new[] { TokenType.PLUS, TokenType.MINUS },
            new[] { TokenType.ASTERIKS, TokenType.SLASH, TokenType.PERCENT }
        };

        private readonly Scanner scanner;

        public Parser(Scanner scanner)
        {
            this.scanner = scanner;
        }

        /// <summary>
        /// The first syntax error clears Root and adds its message to tree.Errors; nothing here
        /// empties that list, so a reused tree keeps its earlier entries.
        /// </summary>
        public ParseTree Parse(string input, ParseTree tree)
        {
            scanner.Init(input);
            try
            {
                tree.Root = Statements();
                // Input left over after a complete expression is an error: "1 2" reports expected
                // end of input, found '2'.
                Expect(TokenType.EOF, "end of input");
            }
            catch (SyntaxError err)
            {
                tree.Root = null;
                tree.Errors.Add(new ParseError(err.Message, 1, null));
            }
            return tree;
        }

        /// <summary>
        /// Peeks at the next token's type to choose a branch; Scan is the call that takes the
        /// token.
        /// </summary>
        private TokenType Next => scanner.LookAhead().Type;

        private SyntaxError Error(string expected, Token found)
        {
            // Positions are reported one-based, and a token without text shows the single input
            // character at its start.
            string text = found.Type == TokenType.EOF ? "end of input"
                : "'" + (found.Text ?? scanner.Input.Substring(found.StartPos, 1)).Trim() + "'";
            return new SyntaxError("Syntax error at character " + (found.StartPos + 1) + ": expected " + expected + ", found " + text);
        }

        private Token Expect(TokenType type, string expected)
        {
            Token token = scanner.Scan();
            if (token.Type != type)
                throw Error(expected, token);
            return token;
        }

        // Statement (';' Statement)*
        private ParseNode Statements()
        {
            // A single statement is returned unwrapped; "a;b;c" becomes one SEMICOLON node with
            // three children, and a trailing ";" fails because Primary then finds end of input.
            ParseNode first = Assignment();
            if (Next != TokenType.SEMICOLON)
                return first;
            var list = new ParseNode(scanner.LookAhead(), first);
            while (Next == TokenType.SEMICOLON)
            {
                scanner.Scan();
                list.Nodes.Add(Assignment());
            }
            return list;
        }

        // Conditional (':=' Assignment)?  where the left side is a variable or name(p1, p2, ...)
        private ParseNode Assignment()
        {
            // The left side is parsed as an ordinary expression and checked afterwards, so "1 :=
            // 2" and "f(x+1) := 0" are rejected at ':='. The right side recurses, so "a := b := 3"
            // sets b and then a.
            ParseNode left = Conditional();
            if (Next != TokenType.ASSIGN)
                return left;
            Token op = scanner.Scan();
            if (left.Token.Type != TokenType.VARIABLE && (left.Token.Type != TokenType.FUNCTION ||
                left.Nodes.Any(p => p.Token.Type != TokenType.VARIABLE)))
                throw Error("a variable or name(parameters) left of ':='", op);
            return new ParseNode(op, left, Assignment());
        }

        private ParseNode Conditional()
        {
            // The condition is a full Binary(0) expression, so ?: binds looser than ||. Each
            // branch goes through Assignment, so "a ? b : c ? d : e" nests inside the else branch.
            ParseNode condition = Binary(0);
            if (Next != TokenType.QUESTIONMARK)
                return condition;
            var node = new ParseNode(scanner.Scan(), condition, Assignment());
            Expect(TokenType.COLON, "':'");
            node.Nodes.Add(Assignment());
            return node;
        }

        private ParseNode Binary(int level)
        {
            if (level == Levels.Length)
                return Unary();
            ParseNode left = Binary(level + 1);
            // This loop makes each level left-associative: "8 - 3 - 2" builds (8 - 3) - 2, which
            // is 3.
            while (Array.IndexOf(Levels[level], Next) >= 0)
                left = new ParseNode(scanner.Scan(), left, Binary(level + 1));
            return left;
        }

        private ParseNode Unary()
        {
            switch (Next)
            {
                case TokenType.MINUS:
                case TokenType.NOT:
                    // Unary recurses, so prefix operators nest, as in "!!a" or "- -2".
                    return new ParseNode(scanner.Scan(), Unary());
                case TokenType.PLUSPLUS:
                case TokenType.MINUSMINUS:
                    // ++ and -- accept only a variable token that follows directly, so "++(x)" is
                    // a syntax error.
                    return new ParseNode(scanner.Scan(), new ParseNode(Expect(TokenType.VARIABLE, "a variable")));
            }
            ParseNode value = Primary();
            if (Next != TokenType.POWER)
                return value;
            // The exponent is read by Unary, so a signed exponent works: 2^-1 is 0.5.
            return new ParseNode(scanner.Scan(), value, Unary());
        }

        private ParseNode Primary()
        {
            Token token = scanner.Scan();
            ParseNode node = new ParseNode(token);
            switch (token.Type)
            {
                case TokenType.BOOLEANLITERAL:
                case TokenType.DECIMALINTEGERLITERAL:
                case TokenType.REALLITERAL:
                case TokenType.HEXINTEGERLITERAL:
                case TokenType.STRINGLITERAL:
                case TokenType.CONSTANT:
                case TokenType.VARIABLE:
                    return node;
                // The group keeps one child, parsed at assignment level, so "(a := 2) * 3" is
                // allowed.
                case TokenType.BRACKETOPEN:
                    node.Nodes.Add(Assignment());
                    Expect(TokenType.BRACKETCLOSE, "')'");
                    return node;
                // Braces take a statement list, so "{a := 1; a + 1}" is one value.
                case TokenType.BRACEOPEN:
                    node.Nodes.Add(Statements());
                    Expect(TokenType.BRACECLOSE, "'}'");
                    return node;
                case TokenType.FUNCTION:
                    Expect(TokenType.BRACKETOPEN, "'('");
                    // Arguments are read until ')': "f()" has none, "f(1 2)" fails with expected
                    // ',' or ')', and a missing ')' fails at end of input.
                    while (Next != TokenType.BRACKETCLOSE)
                    {
                        if (node.Nodes.Count > 0)
                            Expect(TokenType.COMMA, "',' or ')'");
                        node.Nodes.Add(Assignment());
                    }
                    // Consumes the closing ')' that the loop stopped at.
                    scanner.Scan();
                    return node;
            }
            // Any other token, such as ')' or an operator where a value belongs, reports expected
            // a value.
            throw Error("a value", token);
        }
    }
}
