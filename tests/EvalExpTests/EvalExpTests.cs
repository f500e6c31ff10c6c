/*
 * Tests the EvalExp evaluator through Expression.Eval, which runs ';'-separated statements and
 * returns the last value. Variables and user functions live in the shared Context.Default. Eval
 * returns errors as message strings, while Eval<double> throws them. The tests cover literal types
 * chosen by suffix and size, precedence with double results, conditionals, '&' joining, function
 * scopes, case-insensitive names and Reset.
 */
using System;
using EvalExp;
using Xunit;

namespace EvalExpTests
{
    public class EvalExpTests
    {
        // Context.Default is shared by every test, so each one starts from a fresh context.
        public EvalExpTests()
        {
            Context.Default.Reset();
        }

        [Fact]
        public void EvaluatesStatementsWithAssignmentAndUserFunction()
        {
            // rate is 0.5; f(3, 4) = 3*4 + 0.5 = 12.5; minus 2^2 = 4 gives x = 8.5; 8.5 >= 8 and
            // not 9, so "big " & 8.5 gives "big 8.5".
            Assert.Equal("big 8.5", Expression.Eval(
                "rate := 0.5; f(a, b) := a * b + rate; x := f(3, 4) - 2 ^ 2; x >= 8 && x <> 9 ? \"big \" & x : \"small\""));
            Assert.Equal(8.5, Context.Default.Globals["x"]);
        }

        [Fact]
        public void LiteralsKeepTheirKind()
        {
            Assert.Equal(42, Expression.Eval("42"));
            // 3000000000 is above the int range, so it becomes uint; ".15E+4d" is 1500 as double
            // and "15e-1m" is 1.5 as decimal.
            Assert.Equal(3000000000U, Expression.Eval("3000000000"));
            Assert.Equal(42U, Expression.Eval("42u"));
            Assert.Equal(42L, Expression.Eval("42L"));
            Assert.Equal(42UL, Expression.Eval("42UL"));
            Assert.Equal(255, Expression.Eval("0xFF"));
            Assert.Equal(1.5, Expression.Eval("1.5"));
            Assert.Equal(1500.0, Expression.Eval(".15E+4d"));
            Assert.Equal(1.5f, Expression.Eval("1.5F"));
            Assert.Equal(1.5m, Expression.Eval("15e-1m"));
            Assert.Equal(true, Expression.Eval("true"));
            // A doubled quote inside a string stands for one quote character.
            Assert.Equal("say \"hi\"", Expression.Eval("\"say \"\"hi\"\"\""));
            Assert.Equal(Math.PI, Expression.Eval("Pi"));
            Assert.Equal(Math.E, Expression.Eval("e"));
        }

        [Fact]
        public void OperatorsFollowPrecedenceAndGiveDoubles()
        {
            Assert.Equal(7.0, Expression.Eval("1 + 2 * 3"));
            // {0; 3} is a block whose value is its last statement, 3, so (1 + 2) * 3 = 9;
            // operators give doubles even for int operands, so 7 / 2 is 3.5.
            Assert.Equal(9.0, Expression.Eval("(1 + 2) * {0; 3}"));
            Assert.Equal(3.5, Expression.Eval("7 / 2"));
            Assert.Equal(1.0, Expression.Eval("7 % 3"));
            // Unary minus binds looser than ^, so -(2^2) = -4; ^ groups from the right, so 2^(3^2)
            // = 2^9 = 512.
            Assert.Equal(-4.0, Expression.Eval("-2 ^ 2"));
            Assert.Equal(512.0, Expression.Eval("2 ^ 3 ^ 2"));
            // && binds tighter than ||: true || (true && false) is true.
            Assert.Equal(true, Expression.Eval("true || true && false"));
            Assert.Equal(true, Expression.Eval("!(1 + 1 = 3) && 2 <= 2.0 && 1 != 2"));
            // n goes 1, then 2, 1 and 2 again; the last statement's value, 2.0, is the result.
            Assert.Equal(2.0, Expression.Eval("n := 1; ++n; --n; ++n"));
        }

        [Fact]
        public void ConditionalAndTextJoining()
        {
            // ?: groups from the right: false ? 1 : (2 > 1 ? 2 : 3) gives the int literal 2.
            Assert.Equal(2, Expression.Eval("false ? 1 : 2 > 1 ? 2 : 3"));
            // The branch not taken is not evaluated, so undefinedName raises no error.
            Assert.Equal(1, Expression.Eval("true ? 1 : undefinedName"));
            // & binds looser than +, so 1 + 2 is 3 first; 1.5 joins as "1.5" and true as "True".
            Assert.Equal("a3|1.5True", Expression.Eval("\"a\" & 1 + 2 & \"|\" & 1.5 & true"));
        }

        [Fact]
        public void FunctionCallScopesDoNotLeak()
        {
            // Parameter a shadows the global inside g: g(5) = 50, plus global a = 1, gives 51.
            Assert.Equal(51.0, Expression.Eval("a := 1; g(a) := a * 10; g(5) + a"));
            Assert.Equal(1, Context.Default.Globals["a"]);
            // q exists only during the call, and a zero stack size shows frames are removed even
            // when an error is reported.
            Assert.Equal("Variable 'q' is not defined", Expression.Eval("h(q) := q; h(1); q"));
            Assert.Equal("Variable 'missing' is not defined", Expression.Eval("k(z) := z + missing; k(1)"));
            Assert.Equal(0, Context.Default.CurrentStackSize);
        }

        [Fact]
        public void ReportsErrors()
        {
            Assert.Equal("Function 'g' takes 1 arguments, not 2", Expression.Eval("g(a) := a; g(1, 2)"));
            Assert.Equal("Function 'nope' is not defined", Expression.Eval("nope(1)"));
            // The input is 10 characters long, so position 11 is just past its end.
            Assert.Equal("Syntax error at character 11: expected ')', found end of input", Expression.Eval("1 + (2 * 3"));
            Assert.Equal("Function 'nope' is not defined", Assert.Throws<Exception>(() => Expression.Eval<double>("nope(1)")).Message);
        }

        [Fact]
        public void NamesDifferingInCaseMatchInTurkishCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // In tr-TR, culture-aware casing maps 'i' to a dotted capital I; "INDEX" must still
            // find "index".
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                Assert.Equal(4.0, Expression.Eval("index := 3; INDEX + 1"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ResetClearsVariablesAndFunctions()
        {
            Expression.Eval("r := 5; s(v) := v");
            Context.Default.Reset();
            Assert.Equal("Variable 'r' is not defined", Expression.Eval("r"));
            Assert.Equal("Function 's' is not defined", Expression.Eval("s(1)"));
            // Clear() is accepted as a call and gives null.
            Assert.Null(Expression.Eval("Clear()"));
        }
    }
}
