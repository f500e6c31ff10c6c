using System;
using System.Collections.Generic;

namespace EvalExp
{
    /// <summary>
    /// Token kinds produced by Scanner; on equal match length the scanner prefers the lower numeric
    /// value, so member order is also tie-break priority.
    /// </summary>
    public enum TokenType
    {
        /// <summary>
        /// _UNDETERMINED_ and NONE share 0, so a token left at this value cannot say which of the
        /// two was meant.
        /// </summary>
        _UNDETERMINED_ = 0,
        NONE = 0,
        UNQUOTED = 1,
        BOOLEANLITERAL,             // false|true
        DECIMALINTEGERLITERAL,      // 34
        REALLITERAL,                // 4.12 0.12 3E3 0.12E+3 0.12E-3 0.12E+3F 0.12E+3f 0.12E-3F 0.12E-3f 0.12E+3D 0.12E+3d 0.12E-3D 0.12E-3d 0.12E+3M 0.12E+3m 0.12E-3M 0.12E-3m .12 .12E+3 .12E-3 .12E+3F .12E+3f .12E-3F .12E-3f .12E+3D .12E+3d .12E-3D .12E-3d .12E+3M .12E+3m .12E-3M .12E-3m 1E3 1E+3 1E-3 4.12E+3 4.12E-3 4.12F 4.12f 4.12D 4.12d 4.12M 4.12m
        HEXINTEGERLITERAL,          // 0xff
        STRINGLITERAL,              // "some text" " \"some quoted text\" "
        FUNCTION,
        CONSTANT,                   // Pi | e
        VARIABLE,

        BRACEOPEN,                  // {
        BRACECLOSE,                 // }
        BRACKETOPEN,                // (
        BRACKETCLOSE,               // )
        SEMICOLON,                  // ;
        PLUSPLUS,                   // ++
        MINUSMINUS,                 // --
        PIPEPIPE,                   // ||
        AMPAMP,                     // &&
        AMP,                        // &
        POWER,                      // ^
        PLUS,                       // +
        MINUS,                      // -
        EQUAL,                      // =
        ASSIGN,                     // :=
        NOTEQUAL,                   // !=
        NOT,                        // !
        ASTERIKS,                   // *
        SLASH,                      // /
        PERCENT,                    // %
        QUESTIONMARK,               // ?
        COMMA,                      // ,
        LESSEQUAL,                  // <=
        GREATEREQUAL,               // >=
        LESSTHAN,                   // <
        GREATERTHAN,                // >
        COLON,                      // :

        /// <summary>
        /// Listed after the operators but matched by Scanner as skippable whitespace, never
        /// returned as a token.
        /// </summary>
        WHITESPACE,
        EOF
    };

    /// <summary>
    /// A scanned piece of input: Text is Input from StartPos up to EndPos (exclusive), and Skipped
    /// holds any whitespace tokens consumed just before it.
    /// </summary>
    public class Token
    {
        public string Text;
        public int StartPos;
        public int EndPos;
        public TokenType Type = TokenType._UNDETERMINED_;
        public List<Token> Skipped;

        /// <summary>
        /// Text stays null and Type undetermined until the scanner fills them from a match.
        /// </summary>
        public Token(int StartPos, int EndPos)
        {
            this.StartPos = StartPos;
            this.EndPos = EndPos;

            this.Text = null;
            this.Type = TokenType._UNDETERMINED_;
            this.Skipped = null;
        }
    }
}
