/*
 * Covers the row picker ilSelFromDT over a small Colors table. It tests single selection with a
 * preselected row, multi-selection with its Tools bar, and filtering on an IsActive column. Run
 * opens the picker with Name as the display field and Id as the key, and passes the steps through
 * Ui.Drive. It returns the closed form and the dialog result, and the tests read Res and
 * ResDatarow from that form.
 */
using System;
using System.Data;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DialogTests;
using EvroLia;
using Xunit;

namespace GridFormTests
{
    [Collection("ui")]
    public class SelFromDTTests
    {
        static DataTable Table(bool isActive)
        {
            DataTable dt = new DataTable("Colors");
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            if (isActive) dt.Columns.Add("IsActive", typeof(int));
            string[] names = { "red", "green", "blue", "black" };
            for (int i = 0; i < names.Length; i++)
                if (isActive) dt.Rows.Add(i + 1, names[i], i == 2 ? 0 : 1); else dt.Rows.Add(i + 1, names[i]);
            return dt;
        }

        // Opens the picker as a caller does; returns the closed form and the dialog result.
        static Tuple<ilSelFromDT, System.Windows.Forms.DialogResult> Run(DataTable dt, object goTo, string flags, params Action<ilSelFromDT>[] steps)
        {
            // The form is not disposed here, so callers can read its results after ShowDialog
            // returns.
            ilSelFromDT frm = new ilSelFromDT(Guid.Empty, dt, "ColorsSel", "Name", "Id", "Colors", goTo, flags);
            System.Windows.Forms.DialogResult dr = System.Windows.Forms.DialogResult.None;
            Ui.Drive<ilSelFromDT>(() => dr = frm.ShowDialog(), steps);
            return Tuple.Create(frm, dr);
        }

        static void Ok(ilSelFromDT f) { Ui.Get<SimpleButton>(f, "btnOk").PerformClick(); }

        [Fact]
        public void SingleSelectionReturnsTheChosenRowAndGoToRowPreselects()
        {
            int preselected = -1;
            // goTo 3 focuses the row with Id 3, which is handle 2. Moving to handle 1 and pressing
            // OK returns Res "2" and that row as ResDatarow.
            var r = Run(Table(false), 3, "", f => { preselected = f.SelGridView.FocusedRowHandle; f.SelGridView.FocusedRowHandle = 1; }, Ok);
            Assert.Equal(2, preselected);
            Assert.Equal(System.Windows.Forms.DialogResult.OK, r.Item2);
            Assert.Equal("2", r.Item1.Res);
            Assert.Equal("green", r.Item1.ResDatarow["Name"]);
            Assert.Equal("Colors", r.Item1.Text);
            GridView gv = r.Item1.SelGridView;
            Assert.False(gv.OptionsBehavior.Editable);
            Assert.Equal(new[] { "Name" }, FormTests.Shown(gv));
            r.Item1.Dispose();
        }

        [Fact]
        public void MultiSelectReturnsTheListAndZeroForNone()
        {
            int[] pre = null;
            bool toolsShown = false;
            // The goTo "1,3" preselects handles 0 and 2, and the result is the same comma list. A
            // multi-selection gives no single ResDatarow.
            var r = Run(Table(false), "1,3", "MultiSelect=1", f => { pre = f.SelGridView.GetSelectedRows(); toolsShown = f.bmSelFromDT.Bars["Tools"].Visible; }, Ok);
            Assert.Equal(new[] { 0, 2 }, pre);
            Assert.True(toolsShown);
            Assert.Equal("1,3", r.Item1.Res);
            Assert.Null(r.Item1.ResDatarow);

            // Items[0] selects every row, so Res lists all Ids. Items[1] clears the selection, and
            // an empty choice gives Res "0".
            r = Run(Table(false), DBNull.Value, "MultiSelect=1", f => f.bmSelFromDT.Items[0].PerformClick(), Ok);
            Assert.Equal("1,2,3,4", r.Item1.Res);
            r = Run(Table(false), "2", "MultiSelect=1", f => f.bmSelFromDT.Items[1].PerformClick(), Ok);
            Assert.Equal("0", r.Item1.Res);
        }

        [Fact]
        public void IsActiveColumnFiltersUnlessNoIsActiveFilter()
        {
            // Only the filter differs between the first two pickers: 3 rows by default, 4 with
            // NoIsActiveFilter=1.
            using (ilSelFromDT f = new ilSelFromDT(Guid.Empty, Table(true), "ColorsSel", "Name", "Id", "Colors", DBNull.Value, ""))
                Assert.Equal(3, f.SelGridView.DataRowCount);
            using (ilSelFromDT f = new ilSelFromDT(Guid.Empty, Table(true), "ColorsSel", "Name", "Id", "Colors", DBNull.Value, "NoIsActiveFilter=1"))
                Assert.Equal(4, f.SelGridView.DataRowCount);
            // With no MultiSelect flag, the Tools bar stays hidden, unlike in the multi-select
            // test.
            using (ilSelFromDT f = new ilSelFromDT(Guid.Empty, Table(false), "ColorsSel", "Name", "Id", "Colors", DBNull.Value, ""))
                Assert.False(f.bmSelFromDT.Bars["Tools"].Visible);
        }
    }
}
