/*
 * Checks formula conversion between the UI form (field names, culture separators), the stored form
 * (codes with <ls> and <ds> markers) and the calculation form, and that evaluation picks up field
 * values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using EvaluateOnXls;
using FlexCel.Core;
using Xunit;

namespace XlsAndStylesTests
{
    public class EvalOnXlsTests
    {
        internal static List<EvalOnXlsAppFld> Fields(object width, object height)
        {
            return new List<EvalOnXlsAppFld> {
                new EvalOnXlsAppFld { Code = "F1", Name = "Width", Value = width },
                new EvalOnXlsAppFld { Code = "F2", Name = "Height", Value = height } };
        }

        /// <summary>
        /// Calc's result is expected to be a FlexCel TFormula; this unwraps its computed value.
        /// </summary>
        static object Result(object val) { return Assert.IsType<TFormula>(val).Result; }

        [Fact]
        public void StoresConvertsAndComputesFormulaOverFields()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // German culture makes ";" the list separator and "," the decimal one, which exercises
            // both markers; the finally restores the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                List<EvalOnXlsAppFld> fields = Fields(2.5, 4.0);
                string ui = "#Width#*#Height#+SUM(#Width#;#Height#;0,5)";
                string stored = EvalOnXls.UI2Stored(" " + ui + " ", fields);
                Assert.Equal("#F1#*#F2#+SUM(#F1#<ls>#F2#<ls>0<ds>5)", stored);
                Assert.Equal(ui, EvalOnXls.Stored2UI(stored, fields));
                Assert.Equal("F1*F2+SUM(F1,F2,0.5)", EvalOnXls.Stored2Calc(stored, fields));

                EvalOnXls exp = new EvalOnXls(stored, fields);
                // 2.5*4 + SUM(2.5, 4, 0.5) = 10 + 7 = 17; with Width at 3 it becomes 12 + 7.5 =
                // 19.5.
                Assert.Equal(17.0, Result(exp.Calc(fields)));
                fields[0].Value = 3.0;
                Assert.Equal(19.5, Result(exp.Calc(fields)));
            }
            finally { Thread.CurrentThread.CurrentCulture = saved; }
        }

        [Fact]
        public void CalcWritesOnlyChangedValues()
        {
            List<EvalOnXlsAppFld> fields = Fields(2.0, 5.0);
            EvalOnXls exp = new EvalOnXls("#F1#*#F2#", fields);
            Assert.False(fields[0].ValueIsModified);
            fields[1].Value = 100.0;
            // With the flag cleared, Calc does not use 100 and still computes 2*5 = 10; after
            // Width changes it gives 3*5 = 15, and the flag is expected to be cleared again.
            fields[1].ValueIsModified = false;
            Assert.Equal(10.0, Result(exp.Calc(fields)));
            fields[0].Value = 3.0;
            Assert.Equal(15.0, Result(exp.Calc(fields)));
            Assert.False(fields[0].ValueIsModified);
        }
    }
}
