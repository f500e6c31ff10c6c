/*
 * Splits an input string into tokens by trying one regular expression per token type at the
 * current position and keeping the longest match. On equal length the lower TokenType value wins.
 * The pattern table is static, so the first constructor builds it and every Scanner shares it.
 * Callers Init the input, then use LookAhead to peek and Scan to consume; LookAhead caches its
 * result until Scan clears it and moves StartPos to that token's end. Whitespace is matched like
 * any token but is gathered into the Skipped list of the next real token instead of being
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EvalExp
{
    public class Scanner
    {
        /// <summary>
        /// Text being scanned; LookAhead takes substrings of it, so Init must run before the first
        /// LookAhead or Scan.
        /// </summary>
        public string Input;
        /// <summary>
        /// Offset where the next token search begins; Scan sets it to the end of the token it
        /// consumed.
        /// </summary>
        public int StartPos = 0;
        public int EndPos = 0;
        public int CurrentLine;
        public int CurrentColumn;
        public int CurrentPosition;
        /// <summary>
        /// Whitespace tokens collected during a search; they are handed to the next non-skipped
        /// token and then replaced by a fresh list.
        /// </summary>
        public List<Token> Skipped;

        /// <summary>
        /// One regex per token type for lookup by type; Tokens keeps the same types in insertion
        /// order and is the set tried when LookAhead gets no arguments.
        /// </summary>
        static Dictionary<TokenType, Regex> Patterns;
        static List<TokenType> Tokens;

        /// <summary>
        /// Result of the last LookAhead, reused until Scan clears it or Init resets it.
        /// </summary>
        private Token LookAheadToken = null;
        /// <summary>
        /// Token types that are consumed silently; the constructor puts only WHITESPACE in it.
        /// </summary>
        private List<TokenType> SkipList;

        public Scanner()
        {
            LookAheadToken = null;
            Skipped = new List<Token>();
            SkipList = new List<TokenType>();
            SkipList.Add(TokenType.WHITESPACE);
            InitPatternsTokens();
        }

        private void InitPatternsTokens()
        {
            // Patterns is static, so later constructors return here and share the table built by
            // the first one.
            if (Patterns != null)
                return;

            Patterns = new Dictionary<TokenType, Regex>();
            Tokens = new List<TokenType>();

            Regex rg;

            rg = new Regex("true|false", RegexOptions.Compiled);       // false|true
            Patterns.Add(TokenType.BOOLEANLITERAL, rg);
            Tokens.Add(TokenType.BOOLEANLITERAL);

            // An optional U/L suffix in either order and case belongs to the token, so 10UL is one
            // 4-character token.
            rg = new Regex("[0-9]+(UL|Ul|uL|ul|LU|Lu|lU|lu|U|u|L|l)?", RegexOptions.Compiled);      // 34
            Patterns.Add(TokenType.DECIMALINTEGERLITERAL, rg);
            Tokens.Add(TokenType.DECIMALINTEGERLITERAL);

            // The last alternative also matches plain digits: for 123 this and
            // DECIMALINTEGERLITERAL both match 3 characters and DECIMALINTEGERLITERAL wins as the
            // lower type, while for 4.12 this 4-character match beats the integer's 1.
            rg = new Regex("([0-9]+\\.[0-9]+([eE][+-]?[0-9]+)?([fFdDMm]?)?)|(\\.[0-9]+([eE][+-]?[0-9]+)?([fFdDMm]?)?)|([0-9]+([eE][+-]?[0-9]+)([fFdDMm]?)?)|([0-9]+([fFdDMm]?))", RegexOptions.Compiled);      // 4.12 0.12 3E3 0.12E+3 0.12E-3 0.12E+3F 0.12E+3f 0.12E-3F 0.12E-3f 0.12E+3D 0.12E+3d 0.12E-3D 0.12E-3d 0.12E+3M 0.12E+3m 0.12E-3M 0.12E-3m .12 .12E+3 .12E-3 .12E+3F .12E+3f .12E-3F .12E-3f .12E+3D .12E+3d .12E-3D .12E-3d .12E+3M .12E+3m .12E-3M .12E-3m 1E3 1E+3 1E-3 4.12E+3 4.12E-3 4.12F 4.12f 4.12D 4.12d 4.12M 4.12m
            Patterns.Add(TokenType.REALLITERAL, rg);
            Tokens.Add(TokenType.REALLITERAL);

            // On 0xff the integer and real patterns match only the leading 0, so this 4-character
            // match wins.
            rg = new Regex("0(x|X)[0-9a-fA-F]+", RegexOptions.Compiled);      // 0xff
            Patterns.Add(TokenType.HEXINTEGERLITERAL, rg);
            Tokens.Add(TokenType.HEXINTEGERLITERAL);

            // A quote inside the literal is written doubled, so "a""b" is a single 6-character
            // token including its outer quotes.
            rg = new Regex("\\\"(\\\"\\\"|[^\\\"])*\\\"", RegexOptions.Compiled);      // "some text" " \"some quoted text\" "
            Patterns.Add(TokenType.STRINGLITERAL, rg);
            Tokens.Add(TokenType.STRINGLITERAL);

            // The lookahead requires an opening bracket after optional whitespace but leaves it
            // out of the match, so the bracket is scanned as its own token.
            rg = new Regex("[a-zA-Z_][a-zA-Z0-9_]*(?=\\s*\\()", RegexOptions.Compiled);      // functionname(...)
            Patterns.Add(TokenType.FUNCTION, rg);
            Tokens.Add(TokenType.FUNCTION);

            // The negative lookahead still lets a shorter prefix match: for sin (x) this matches
            // si, because n is not followed by a bracket, but FUNCTION's 3-character sin is longer
            // and wins.
            rg = new Regex("[a-zA-Z_][a-zA-Z0-9_]*(?!\\s*\\()", RegexOptions.Compiled);      // variable
            Patterns.Add(TokenType.VARIABLE, rg);
            Tokens.Add(TokenType.VARIABLE);

            // (?i) covers both alternatives, so PI and E match too; VARIABLE matches the same text
            // at the same length and loses the tie because CONSTANT has the lower value, while a
            // longer name such as exp stays a VARIABLE.
            rg = new Regex("(?i)pi|e", RegexOptions.Compiled);            // Pi | e
            Patterns.Add(TokenType.CONSTANT, rg);
            Tokens.Add(TokenType.CONSTANT);

            // The brace and round-bracket patterns take adjacent whitespace into the token text.
            rg = new Regex("{\\s*", RegexOptions.Compiled);       // {
            Patterns.Add(TokenType.BRACEOPEN, rg);
            Tokens.Add(TokenType.BRACEOPEN);

            rg = new Regex("\\s*}", RegexOptions.Compiled);       // }
            Patterns.Add(TokenType.BRACECLOSE, rg);
            Tokens.Add(TokenType.BRACECLOSE);

            rg = new Regex("\\(\\s*", RegexOptions.Compiled);       // (
            Patterns.Add(TokenType.BRACKETOPEN, rg);
            Tokens.Add(TokenType.BRACKETOPEN);

            // Leading whitespace belongs to this token, so when BRACKETCLOSE is expected, two
            // spaces followed by ) become one 3-character token instead of a 2-character skipped
            // WHITESPACE.
            rg = new Regex("\\s*\\)", RegexOptions.Compiled);       // )
            Patterns.Add(TokenType.BRACKETCLOSE, rg);
            Tokens.Add(TokenType.BRACKETCLOSE);

            rg = new Regex(";", RegexOptions.Compiled);       // ;
            Patterns.Add(TokenType.SEMICOLON, rg);
            Tokens.Add(TokenType.SEMICOLON);

            rg = new Regex("\\+\\+", RegexOptions.Compiled);       // ++
            Patterns.Add(TokenType.PLUSPLUS, rg);
            Tokens.Add(TokenType.PLUSPLUS);

            rg = new Regex("--", RegexOptions.Compiled);       // --
            Patterns.Add(TokenType.MINUSMINUS, rg);
            Tokens.Add(TokenType.MINUSMINUS);

            rg = new Regex("\\|\\|", RegexOptions.Compiled);       // ||
            Patterns.Add(TokenType.PIPEPIPE, rg);
            Tokens.Add(TokenType.PIPEPIPE);

            rg = new Regex("&&", RegexOptions.Compiled);       // &&
            Patterns.Add(TokenType.AMPAMP, rg);
            Tokens.Add(TokenType.AMPAMP);

            // The lookahead stops a single & from matching the first half of &&.
            rg = new Regex("&(?!&)", RegexOptions.Compiled);       // &
            Patterns.Add(TokenType.AMP, rg);
            Tokens.Add(TokenType.AMP);

            rg = new Regex("\\^", RegexOptions.Compiled);       // ^
            Patterns.Add(TokenType.POWER, rg);
            Tokens.Add(TokenType.POWER);

            rg = new Regex("\\+", RegexOptions.Compiled);       // +
            Patterns.Add(TokenType.PLUS, rg);
            Tokens.Add(TokenType.PLUS);

            rg = new Regex("-", RegexOptions.Compiled);       // -
            Patterns.Add(TokenType.MINUS, rg);
            Tokens.Add(TokenType.MINUS);

            rg = new Regex("=", RegexOptions.Compiled);       // =
            Patterns.Add(TokenType.EQUAL, rg);
            Tokens.Add(TokenType.EQUAL);

            // On := this 2-character match beats the 1-character COLON.
            rg = new Regex(":=", RegexOptions.Compiled);       // :=
            Patterns.Add(TokenType.ASSIGN, rg);
            Tokens.Add(TokenType.ASSIGN);

            rg = new Regex("!=|<>", RegexOptions.Compiled);       // !=  <>
            Patterns.Add(TokenType.NOTEQUAL, rg);
            Tokens.Add(TokenType.NOTEQUAL);

            rg = new Regex("!", RegexOptions.Compiled);       // !
            Patterns.Add(TokenType.NOT, rg);
            Tokens.Add(TokenType.NOT);

            rg = new Regex("\\*", RegexOptions.Compiled);       // \*
            Patterns.Add(TokenType.ASTERIKS, rg);
            Tokens.Add(TokenType.ASTERIKS);

            rg = new Regex("/", RegexOptions.Compiled);       // /
            Patterns.Add(TokenType.SLASH, rg);
            Tokens.Add(TokenType.SLASH);

            rg = new Regex("%", RegexOptions.Compiled);       // %
            Patterns.Add(TokenType.PERCENT, rg);
            Tokens.Add(TokenType.PERCENT);

            rg = new Regex("\\?", RegexOptions.Compiled);       // ?
            Patterns.Add(TokenType.QUESTIONMARK, rg);
            Tokens.Add(TokenType.QUESTIONMARK);

            rg = new Regex(",", RegexOptions.Compiled);       // ,
            Patterns.Add(TokenType.COMMA, rg);
            Tokens.Add(TokenType.COMMA);

            rg = new Regex("<=", RegexOptions.Compiled);       // <=
            Patterns.Add(TokenType.LESSEQUAL, rg);
            Tokens.Add(TokenType.LESSEQUAL);

            rg = new Regex(">=", RegexOptions.Compiled);       // >=
            Patterns.Add(TokenType.GREATEREQUAL, rg);
            Tokens.Add(TokenType.GREATEREQUAL);

            // The lookahead keeps < from matching the first character of <>, which NOTEQUAL takes.
            rg = new Regex("<(?!>)", RegexOptions.Compiled);       // <
            Patterns.Add(TokenType.LESSTHAN, rg);
            Tokens.Add(TokenType.LESSTHAN);

            rg = new Regex(">", RegexOptions.Compiled);       // >
            Patterns.Add(TokenType.GREATERTHAN, rg);
            Tokens.Add(TokenType.GREATERTHAN);

            rg = new Regex(":", RegexOptions.Compiled);       // :
            Patterns.Add(TokenType.COLON, rg);
            Tokens.Add(TokenType.COLON);

            // Matches with zero length, for example once the remainder is empty, which yields an
            // EOF token.
            rg = new Regex("^$", RegexOptions.Compiled);
            Patterns.Add(TokenType.EOF, rg);
            Tokens.Add(TokenType.EOF);

            rg = new Regex("\\s+", RegexOptions.Compiled);
            Patterns.Add(TokenType.WHITESPACE, rg);
            Tokens.Add(TokenType.WHITESPACE);
        }

        /// <summary>
        /// Resets positions and the lookahead cache for new input; the Skipped list is not touched
        /// here.
        /// </summary>
        public void Init(string input)
        {
            Input = input;
            StartPos = 0;
            EndPos = 0;

            CurrentLine = 0;
            CurrentColumn = 0;
            CurrentPosition = 0;

            LookAheadToken = null;
        }

        /// <summary>
        /// Builds a token of the given type spanning the current StartPos to EndPos, without
        /// consuming input or setting Text.
        /// </summary>
        public Token GetToken(TokenType type)
        {
            Token token = new Token(StartPos, EndPos);
            token.Type = type;
            return token;
        }

        /// <summary>
        /// Consumes the token LookAhead returns for the same expected types and moves both StartPos
        /// and EndPos to its end, so the next search starts after it.
        /// </summary>
        public Token Scan(params TokenType[] expectedtokens)
        {
            Token token = LookAhead(expectedtokens);
            LookAheadToken = null;
            StartPos = token.EndPos;
            EndPos = token.EndPos;
            return token;
        }

        // Find the longest token that starts at the current position;
        //     if 2 tokens of the same length are found then use the one with the lower token type

        public Token LookAhead(params TokenType[] expectedtokens)
        {
            int i;
            int currentpos = StartPos;
            Token token = null;

            // A cached token is returned whatever types are expected now; only an undetermined one
            // (value 0, which NONE shares) makes the search run again.
            if (LookAheadToken != null && LookAheadToken.Type != TokenType._UNDETERMINED_ &&
                LookAheadToken.Type != TokenType.NONE)
                return LookAheadToken;

            List<TokenType> ExpectedTokens;
            // With no arguments every token type is tried; otherwise the skip types are appended
            // so whitespace between tokens is still consumed.
            if (expectedtokens.Length == 0)
                ExpectedTokens = Tokens;
            else
            {
                ExpectedTokens = new List<TokenType>(expectedtokens);
                ExpectedTokens.AddRange(SkipList);
            }

            do
            {
                // -1 means no match yet, so even a zero-length match such as EOF is recorded.
                int subStrLength = -1;
                // Starts above every TokenType value, so any equal-length match compares lower.
                TokenType tokentype = (TokenType) int.MaxValue;

                string substr = Input.Substring(currentpos);

                // EndPos comes from the scanner's EndPos, which Init and Scan keep equal to
                // StartPos, so a token that no pattern matched does not move Scan forward.
                token = new Token(currentpos, EndPos);

                // predictive scanning
                for (i = 0; i < ExpectedTokens.Count; i++)
                {
                    Regex regex = Patterns[ExpectedTokens[i]];
                    Match m = regex.Match(substr);

                    // Index 0 is required because Match searches the whole remainder; a longer
                    // match wins, and on equal length the lower enum value wins.
                    if (m.Success && m.Index == 0 &&
                        (m.Length > subStrLength ||
                         ((int) ExpectedTokens[i] < (int) tokentype && m.Length == subStrLength)))
                    {
                        subStrLength = m.Length;
                        tokentype = ExpectedTokens[i];
                    }
                }

                // Taken whenever some pattern matched, since subStrLength is then at least 0.
                if ((int) tokentype >= 0 && subStrLength >= 0)
                {
                    token.EndPos = currentpos + subStrLength;
                    token.Text = Input.Substring(token.StartPos, subStrLength);
                    token.Type = tokentype;
                }
                else if (token.StartPos < token.EndPos - 1)
                {
                    token.Text = Input.Substring(token.StartPos, 1); //1 character
                }

                // Whitespace is recorded and the search restarts at its end; any other type,
                // including an unmatched one, ends the loop.
                if (SkipList.Contains(token.Type))
                {
                    currentpos = token.EndPos;
                    Skipped.Add(token);
                }
                else
                {
                    // The real token takes the collected whitespace list as its own.
                    token.Skipped = Skipped;
                    Skipped = new List<Token>();
                }
            } while (SkipList.Contains(token.Type));

            LookAheadToken = token;
            return token;
        }
    }
}
