/*
 * Drives the Excel-formula dialog: each test seeds the shared recent-formulae setting, opens the
 * dialog through Run over two fields (code F1 named Width, code F2 named Height), works its
 * controls, then checks the returned formula, the setting and the collected messages. Recent
 * entries are joined by "$$$", shown with field names and stored with codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using EvaluateOnXls;
using DialogTests;
using EvroLia;
using Xunit;

namespace XlsAndStylesTests
{
    /// <summary>
    /// Tests in the "ui" collection are not run in parallel by xUnit.
    /// </summary>
    [Collection("ui")]
    public class EvalOnXlsFrmTests : IDisposable
    {
        /// <summary>
        /// Read when each test's instance is created; xUnit calls Dispose after every test, which
        /// writes the value back.
        /// </summary>
        readonly string m_SavedRecent = ilAppSettings.AppSettings.RecentXlsFormulae;
        List<string> m_Messages;

        public void Dispose()
        {
            ilAppSettings.AppSettings.RecentXlsFormulae = m_SavedRecent;
        }

        static List<BarItem> Menu(Form frm, string name)
        {
            return Ui.Get<BarSubItem>(frm, name).ItemLinks.Select(l => l.Item).ToList();
        }

        // Opens the dialog as a caller does and runs the steps on it once it shows.
        string Run(params Action<EvalOnXlsFrm>[] steps)
        {
            string result = null;
            // Width is 2.0 and Height 0.0, so dividing them fails.
            m_Messages = Ui.Drive(() => result = EvalOnXlsFrm.GetXlsFormula(Guid.Empty, "XlsAndStylesTests", EvalOnXlsTests.Fields(2.0, 0.0)), steps);
            return result;
        }

        [Fact]
        public void BuildsMenusAndReturnsStoredFormulaOnOk()
        {
            ilAppSettings.AppSettings.RecentXlsFormulae = "#F1#+1";
            string ls = ILStandardLIB.ilStandardLIB.ListSeparator4View.ToString();
            string result = Run(frm =>
            {
                Assert.Equal(new[] { "Width", "Height" }, Menu(frm, "bbiColumns").Select(i => i.Caption));
                string xlsx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "XLSFunctions.xlsx");
                int functions;
                // The menu is expected to hold one item fewer than the used rows of the workbook's
                // first sheet.
                using (XLWorkbook wb = new XLWorkbook(xlsx)) functions = wb.Worksheet(1).RowsUsed().Count() - 1;
                List<BarItem> funcs = Menu(frm, "bbiFunctions");
                Assert.Equal(functions, funcs.Count);
                Assert.Equal("SUM", funcs[0].Name);
                // Argument separators follow the current culture's list separator.
                Assert.Equal("SUM(a" + ls + "b)", funcs[0].Caption);
                Assert.Equal(new[] { "&&", "+", "-", "*", "^", "/", "(", ")", "%", ls }, Menu(frm, "bbiOperators").Select(i => i.Caption));
                Assert.Equal(new[] { "#Width#+1", "Clear" }, Menu(frm, "bbiResent").Select(i => i.Caption));

                // Width, then operator index 3 ("*"), then Height: the memo gets the operator
                // padded by a space on each side.
                Menu(frm, "bbiColumns")[0].PerformClick();
                Menu(frm, "bbiOperators")[3].PerformClick();
                Menu(frm, "bbiColumns")[1].PerformClick();
                Assert.Equal("#Width# * #Height#", Ui.Get<MemoEdit>(frm, "meFormulae").Text);
                Ui.Get<SimpleButton>(frm, "btnOk").PerformClick();
            });
            // The result and the setting use codes, and the new entry is put before the old one.
            Assert.Equal("#F1# * #F2#", result);
            Assert.Equal("#F1# * #F2#$$$#F1#+1", ilAppSettings.AppSettings.RecentXlsFormulae);
            Assert.Empty(m_Messages);
        }

        [Fact]
        public void RecentKeepsFifteenWithoutCaseDuplicates()
        {
            ilAppSettings.AppSettings.RecentXlsFormulae = string.Join("$$$", Enumerable.Range(1, 15).Select(i => "#F1#+" + i));
            Action<EvalOnXlsFrm> ok = frm => Ui.Get<SimpleButton>(frm, "btnOk").PerformClick();
            // The new formula goes first and the oldest, "#F1#+15", drops off, keeping fifteen.
            Run(frm => Ui.Get<MemoEdit>(frm, "meFormulae").Text = "SUM(#Width#)", ok);
            List<string> recent = ilAppSettings.AppSettings.RecentXlsFormulae.Split(new[] { "$$$" }, StringSplitOptions.None).ToList();
            Assert.Equal(15, recent.Count);
            Assert.Equal("SUM(#F1#)", recent[0]);
            Assert.Equal("#F1#+14", recent[14]);

            // Differs from the first entry only by case, so it replaces that entry rather than
            // adding one.
            Run(frm => Ui.Get<MemoEdit>(frm, "meFormulae").Text = "sum(#Width#)", ok);
            recent = ilAppSettings.AppSettings.RecentXlsFormulae.Split(new[] { "$$$" }, StringSplitOptions.None).ToList();
            Assert.Equal(15, recent.Count);
            Assert.Equal("sum(#F1#)", recent[0]);
            Assert.DoesNotContain("SUM(#F1#)", recent);
        }

        [Fact]
        public void FailingFormulaShowsErrorAndKeepsDialogOpen()
        {
            bool stillOpen = false;
            // OK fails on the division by zero, so the second step still finds the form visible
            // and cancels, and null is returned.
            string result = Run(
                frm => { Ui.Get<MemoEdit>(frm, "meFormulae").Text = "#Width#/#Height#"; Ui.Get<SimpleButton>(frm, "btnOk").PerformClick(); },
                frm => { stillOpen = frm.Visible; Ui.Get<SimpleButton>(frm, "btnCancel").PerformClick(); });
            Assert.Null(result);
            Assert.True(stillOpen);
            Assert.Equal(new[] { "#DIV/0!" }, m_Messages);
        }

        [Fact]
        public void ClearEmptiesRecentList()
        {
            ilAppSettings.AppSettings.RecentXlsFormulae = "#F1#+1$$$#F2#+2";
            bool enabledAfter = true;
            Run(frm =>
            {
                // Clear empties the setting and disables the recent submenu while the dialog stays
                // open.
                Ui.Get<BarButtonItem>(frm, "bbiClearRecent").PerformClick();
                enabledAfter = Ui.Get<BarSubItem>(frm, "bbiResent").Enabled;
                Ui.Get<SimpleButton>(frm, "btnCancel").PerformClick();
            });
            Assert.Equal("", ilAppSettings.AppSettings.RecentXlsFormulae);
            Assert.False(enabledAfter);
        }
    }
}
