/*
 * Drives the shared form and panel base classes through real windows. Texts come from the resource
 * table for the current language. Grids and vertical grids are shaped from ColSpec strings and
 * flag strings. The tests also cover master-child binding with row validation, the reset-layout
 * popup entry and stored form bounds. Data builds a three-table data set whose Orders columns
 * carry ColSpec extended properties, and Panel takes it as FrmDataSet. Show places a control on a
 * plain form and runs the steps through Ui.Drive while that form is modal. The ui collection keeps
 * these tests from running in parallel with the other UI test classes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using DialogTests;
using EvroLia;
using Xunit;

namespace GridFormTests
{
    [Collection("ui")]
    public class FormTests
    {
        /// <summary>
        /// The form Name and the bar item Names select rows in the resource table. Per the
        /// assertions, the title and the item named bbiColumns get translated texts. bbiOther finds
        /// none and keeps its caption O.
        /// </summary>
        class TextsFrm : ilForm
        {
            public BarManager bm = new BarManager();
            public BarButtonItem bbiSave = new BarButtonItem { Name = "bbiColumns", Caption = "S" }, bbiOther = new BarButtonItem { Name = "bbiOther", Caption = "O" };
            public TextsFrm() { Name = "EvalOnXlsFrm"; bm.Form = this; bm.Items.AddRange(new BarItem[] { bbiSave, bbiOther }); }
        }

        /// <summary>
        /// An ilFormRB named TextStyleFrm whose check edit and label are looked up by their Names.
        /// </summary>
        class TextsRB : ilFormRB
        {
            public CheckEdit ceBold = new CheckEdit { Name = "ceBold" };
            public LabelControl lblFont = new LabelControl { Name = "lblFont" };
            public TextsRB() { Name = "TextStyleFrm"; Controls.Add(ceBold); Controls.Add(lblFont); }
        }

        // A panel as the forms' panels are: a data set, a grid and a vertical grid.
        class Panel : ilUserControl
        {
            public GridControl gc = new GridControl { Name = "gc", Dock = DockStyle.Fill };
            public GridView gv = new GridView();
            public VGridControl vg = new VGridControl { Name = "vg", Dock = DockStyle.Right };
            /// <summary>
            /// FrmDataSet is assigned in the constructor, so specs such as LU=Customers/Id/Name
            /// resolve against this panel's own tables.
            /// </summary>
            public Panel() : base("Orders", "") { gc.MainView = gv; Controls.Add(gc); Controls.Add(vg); FrmDataSet = Data(); }
        }

        static DataSet Data()
        {
            DataSet ds = new DataSet();
            DataTable c = ds.Tables.Add("Customers");
            c.Columns.Add("Id", typeof(int)); c.Columns.Add("Name"); c.Columns.Add("IsActive", typeof(int));
            c.Rows.Add(1, "Ann", 1); c.Rows.Add(2, "Bob", 1); c.Rows.Add(3, "Old", 0);
            DataTable o = ds.Tables.Add("Orders");
            o.Columns.Add("Id", typeof(int)); o.Columns.Add("Code"); o.Columns.Add("Customer", typeof(int)); o.Columns.Add("Picker", typeof(int));
            o.Columns.Add("Amount", typeof(double)); o.Columns.Add("Note"); o.Columns.Add("Secret");
            // Spec keys as the tests read them. VGC places a vertical-grid row in a numbered
            // category, so 01/Main comes before 02/Address. FN sets the caption. LU names a lookup
            // table, key and display field. BE does the same for a button edit, with a fourth
            // part. NV hides and RO makes read-only.
            o.Columns["Code"].ExtendedProperties["ColSpec"] = "VGC=02/Address;FN=Code name";
            o.Columns["Customer"].ExtendedProperties["ColSpec"] = "FN=Client;LU=Customers/Id/Name;VGC=01/Main";
            o.Columns["Picker"].ExtendedProperties["ColSpec"] = "BE=Customers/Id/Name/Pick";
            o.Columns["Amount"].ExtendedProperties["ColSpec"] = "VGC=01/Main";
            o.Columns["Note"].ExtendedProperties["ColSpec"] = "NV=1";
            o.Columns["Secret"].ExtendedProperties["ColSpec"] = "RO=1";
            // Picker starts as DBNull in both orders. The button-edit test writes the chosen
            // customer Id into the second order.
            o.Rows.Add(10, "A", 1, DBNull.Value, 1.5, "n", "s"); o.Rows.Add(11, "B", 2, DBNull.Value, 2.25, "n", "s");
            DataTable l = ds.Tables.Add("Lines");
            // Item does not allow null. This makes a new line fail validation in the master-child
            // test until Item is filled.
            l.Columns.Add("Id", typeof(int)); l.Columns.Add("OrderId", typeof(int)); l.Columns.Add("Item").AllowDBNull = false; l.Columns.Add("Qty", typeof(double));
            // Order 10 has one line and order 11 has two.
            l.Rows.Add(1, 10, "x", 1.0); l.Rows.Add(2, 11, "y", 2.0); l.Rows.Add(3, 11, "z", 3.0);
            // Accepting here leaves every row Unchanged, so edits made by a test are the only
            // pending changes.
            ds.AcceptChanges();
            return ds;
        }

        static void Show(Control c, params Action<Form>[] steps)
        {
            using (Form f = new Form { Size = new Size(700, 400) })
            {
                f.Controls.Add(c);
                // The Close step is appended so ShowDialog returns after the caller's steps. The
                // using block then disposes the form.
                Ui.Drive<Form>(() => f.ShowDialog(), steps.Concat(new Action<Form>[] { x => x.Close() }).ToArray());
            }
        }

        /// <summary>
        /// Finds the single DataGridView inside a grid control. Tests use it to start editing and
        /// to read cell and row error texts.
        /// </summary>
        static DataGridView Dgv(Control c) { return c.Controls.OfType<DataGridView>().Single(); }
        /// <summary>
        /// Field names of the visible columns in display order. The other test classes use it too.
        /// </summary>
        internal static string[] Shown(GridView gv) { return gv.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).Select(c => c.FieldName).ToArray(); }

        [Fact]
        public void PrepareControlsTakesTextsFromTheResourceTable()
        {
            // Lang is shared by every test in the process, so it is restored in finally.
            string keep = ilAppSettings.AppSettings.Lang;
            ilAppSettings.AppSettings.Lang = "zh-CN";
            try
            {
                using (TextsFrm f = new TextsFrm())
                {
                    f.PrepareControls(f.bm);
                    Assert.Equal(new[] { "公式", "列", "O" }, new[] { f.Text, f.bbiSave.Caption, f.bbiOther.Caption });
                    Assert.True(f.bbiSave.Enabled);
                }
                using (TextsRB f = new TextsRB())
                {
                    // Set before PrepareControls, which the test expects to make the check edit
                    // read-only.
                    f.FrmIsReadOnly = true;
                    f.PrepareControls(new BarManager());
                    Assert.Equal(new[] { "文字样式", "粗体", "字体" }, new[] { f.Text, f.ceBold.Properties.Caption, f.lblFont.Text });
                    Assert.True(f.ceBold.Properties.ReadOnly);
                }
                // Even with Guid.Empty, a null table and empty names, the picker takes its title
                // from the resource table. It becomes a fixed dialog and uses btnCancel as
                // CancelButton.
                using (ilSelFromDT f = new ilSelFromDT(Guid.Empty, null, "", "", "", "", null, ""))
                {
                    Assert.Equal("选择", f.Text);
                    Assert.Equal(FormBorderStyle.FixedDialog, f.FormBorderStyle);
                    Assert.Same(Ui.Get<SimpleButton>(f, "btnCancel"), f.CancelButton);
                }
            }
            finally { ilAppSettings.AppSettings.Lang = keep; }
        }

        [Fact]
        public void SetupGridShapesColumnsAndButtonEditWritesTheChoiceBack()
        {
            Panel p = new Panel();
            DataTable o = p.FrmDataSet.Tables["Orders"];
            // FieldsToHide drops Secret, ReadOnlyCols marks Code read-only, and ColumnSums adds a
            // footer sum with format n2 for Amount. Note is hidden by NV=1 and Id is absent as
            // well, which leaves Code, Customer, Picker and Amount.
            p.SetupGrid(p.gv, new DataView(o), "FieldsToHide=Secret;ReadOnlyCols=Code;ColumnSums=Amount");
            GridView gv = p.gv;
            Assert.Equal(new[] { "Code", "Customer", "Picker", "Amount" }, Shown(gv));
            Assert.Equal("Client", gv.Columns["Customer"].Caption);
            RepositoryItemLookUpEdit lu = Assert.IsType<RepositoryItemLookUpEdit>(gv.Columns["Customer"].ColumnEdit);
            // Through LU=Customers/Id/Name, key 2 displays the name of customer 2. The dropdown
            // lists only the Name column.
            Assert.Equal("Bob", lu.GetDisplayText(2));
            Assert.Equal(new[] { "Name" }, lu.Columns.Cast<DevExpress.XtraEditors.Controls.LookUpColumnInfo>().Where(c => c.Visible).Select(c => c.FieldName).ToArray());
            // The button edit resolves key 1 through the Customers table named in its BE spec.
            Assert.Equal("Ann", gv.Columns["Picker"].ColumnEdit.GetDisplayText(1));
            Assert.True(gv.Columns["Code"].ReadOnly);
            Assert.False(gv.Columns["Amount"].ReadOnly);
            Assert.Equal(SummaryItemType.Sum, gv.Columns["Amount"].SummaryItem.SummaryType);
            Assert.Equal("{0:n2}", gv.Columns["Amount"].SummaryItem.DisplayFormat);
            Assert.True(gv.OptionsView.ShowFooter && gv.OptionsBehavior.Editable);

            int rows = 0;
            // The steps focus the Picker cell of the second order and open its editor. They then
            // click the editor's button, which opens a modal ilSelFromDT, and pick its first row.
            // Finally they commit, then add and commit a new row.
            Show(p, f =>
            {
                gv.FocusedRowHandle = 1;
                gv.FocusedColumn = gv.Columns["Picker"];
                // BeginEdit on the inner DataGridView activates the grid editor for the focused
                // cell.
                Dgv(p.gc).BeginEdit(true);
            }, f =>
            {
                ButtonEdit be = Assert.IsType<ButtonEdit>(gv.ActiveEditor);
                Ui.Drive<ilSelFromDT>(() => be.Controls.OfType<Button>().First().PerformClick(), s =>
                {
                    // The picker offers 2 rows. Customers has three, but the third has IsActive 0
                    // and the picker drops it, as SelFromDTTests shows.
                    rows = s.SelGridView.DataRowCount;
                    // Row 0 is customer Id 1, which ends up in the second order's Picker.
                    s.SelGridView.FocusedRowHandle = 0;
                    Ui.Get<SimpleButton>(s, "btnOk").PerformClick();
                });
            }, f => gv.UpdateCurrentRow(), f =>
            {
                gv.AddNewRow();
                Assert.True(gv.UpdateCurrentRow());
            });
            Assert.Equal(2, rows);
            Assert.Equal(1, o.Rows[1]["Picker"]);
            Assert.Equal(2, o.Rows.Count);
        }

        [Fact]
        public void MasterChildGridShowsTheChildRowsAndValidateRowMarksMissingCells()
        {
            Panel p = new Panel();
            GridView gv = p.gv;
            DataTable lines = p.FrmDataSet.Tables["Lines"];
            // The spec binds the grid to the relation from Orders.Id to Lines.OrderId, exposed as
            // the member Lines_Orders. IsReadOnly=0 lets rows be added.
            p.SetupGrid(gv, null, "MasterChildSpec=Orders/Id/Lines/OrderId;IsReadOnly=0");
            string itemError = null, rowError = null;
            bool valid = true;
            int count = 0;
            Show(p, f =>
            {
                // 1 line is shown, matching the single line of order 10.
                count = gv.DataRowCount;
                gv.AddNewRow();
                gv.SetRowCellValue(gv.FocusedRowHandle, gv.Columns["Qty"], 4.0);
                // Only Qty is set, so Item is still null and the commit fails. The Item cell gets
                // the error text and the row gets "Missing data".
                valid = gv.UpdateCurrentRow();
                DataGridViewRow r = Dgv(p.gc).Rows[gv.FocusedRowHandle];
                itemError = r.Cells.Cast<DataGridViewCell>().Single(c => c.OwningColumn.DataPropertyName == "Item").ErrorText;
                rowError = r.ErrorText;
                gv.SetRowCellValue(gv.FocusedRowHandle, gv.Columns["Item"], "w");
                Assert.True(gv.UpdateCurrentRow());
            });
            Assert.Equal(1, count);
            Assert.Equal("Lines_Orders", p.gc.DataMember);
            Assert.Equal(new[] { "Item", "Qty" }, Shown(gv));
            Assert.False(valid);
            Assert.Equal("Δεν έχει δοθεί τιμή", itemError);
            Assert.Equal("Missing data\r\n", rowError);
            // The added line takes OrderId 10 from its master and is stored as the fourth Lines
            // row.
            Assert.Equal(new object[] { 10, "w", 4.0 }, lines.Rows[3].ItemArray.Skip(1));
        }

        [Fact]
        public void SetupVerticalGridGroupsRowsInCategories()
        {
            Panel p = new Panel();
            VGridControl vg = p.vg;
            // ReadOnlyCols=Amount adds to RO=1 on Secret. RowHeaderWidth=120 sets the header
            // width.
            p.SetupVerticalGrid(vg, p.FrmDataSet.Tables["Orders"], "ReadOnlyCols=Amount;RowHeaderWidth=120");
            CategoryRow[] cats = vg.Rows.OfType<CategoryRow>().ToArray();
            // Categories follow their VGC numbers. Within Main, rows keep column order, so
            // Customer comes before Amount.
            Assert.Equal(new[] { "Main", "Address" }, cats.Select(c => c.Properties.Caption));
            Assert.Equal(new[] { "rowCustomer", "rowAmount" }, cats[0].ChildRows.Select(r => r.Name));
            Assert.Equal(new[] { "rowCode" }, cats[1].ChildRows.Select(r => r.Name));
            Assert.Equal("Code name", vg.Rows["rowCode"].Properties.Caption);
            // Each row is named "row" plus its field name. The Id and Note rows exist but are
            // hidden.
            Assert.False(vg.Rows["rowId"].Visible || vg.Rows["rowNote"].Visible);
            Assert.True(vg.Rows["rowSecret"].Properties.ReadOnly && vg.Rows["rowAmount"].Properties.ReadOnly);
            Assert.IsType<RepositoryItemLookUpEdit>(vg.Rows["rowCustomer"].Properties.RowEdit);
            Assert.IsType<RepositoryItemButtonEdit>(vg.Rows["rowPicker"].Properties.RowEdit);
            Assert.Equal(120, vg.RowHeaderWidth);
            string[] cells = null;
            // Each row of the inner DataGridView reads caption=display value for the first order.
            // The lookup shows a name, not the key 1.
            Show(p, f => cells = Dgv(vg).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value).ToArray());
            Assert.Contains("Client=Ann", cells);
            Assert.Contains("Code name=A", cells);

            // FieldsToShow matches whole names: "FullName" does not bring in "Name".
            DataTable t = new DataTable();
            t.Columns.Add("Id", typeof(int)); t.Columns.Add("Name"); t.Columns.Add("FullName");
            VGridControl vg2 = new VGridControl();
            p.SetupVerticalGrid(vg2, t, "FieldsToShow=FullName");
            Assert.Equal(new[] { "rowFullName" }, vg2.Rows.Where(r => r.Visible).Select(r => r.Name));
        }

        /// <summary>
        /// Load restores stored bounds and FormClosing stores them. A second form with the same
        /// Name therefore opens where the first one closed.
        /// </summary>
        public class LayoutFrm : ilForm
        {
            public GridControl xgcPeople = new GridControl { Name = "xgcPeople" };
            public GridView gv = new GridView();
            public LayoutFrm()
            {
                Name = "LayoutFrm";
                // These designer widths, 80 and 90, are what the reset entry must bring back.
                gv.Columns.AddRange(new[] { new GridColumn { FieldName = "A", Visible = true, Width = 80 }, new GridColumn { FieldName = "B", Visible = true, Width = 90 } });
                xgcPeople.MainView = gv;
                Controls.Add(xgcPeople);
                Load += (s, e) => SetLocation();
                FormClosing += (s, e) => StoreLocation();
            }
        }

        static GridViewMenu Popup(GridView gv, GridMenuType type)
        {
            // Raises the view's PopupMenuShowing as a right-click would. The event's private
            // delegate field is read by reflection and invoked with a fresh menu of the given
            // type. The method returns whatever items the handlers added.
            PopupMenuShowingEventArgs e = new PopupMenuShowingEventArgs(type, new GridViewMenu());
            Delegate d = (Delegate)typeof(DevExpress.XtraGrid.Views.Base.ColumnView).GetField("PopupMenuShowing", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gv);
            d.DynamicInvoke(gv, e);
            return e.Menu;
        }

        [Fact]
        public void ResetLayoutEntryRestoresTheDesignerColumns()
        {
            using (LayoutFrm f = new LayoutFrm())
            {
                // The test expects the entry only on column menus, tagged with ResetLayout plus
                // the grid name.
                f.PrepareDXPopupMenuItem(f.xgcPeople, "ResetLayout");
                f.gv.Columns[0].Width = 300;
                f.gv.Columns[1].Visible = false;
                Assert.Empty(Popup(f.gv, GridMenuType.Row).Items);
                DXMenuItem item = Popup(f.gv, GridMenuType.Column).Items.Single();
                Assert.Equal("ResetLayoutxgcPeople", item.Tag);
                item.PerformClick();
                Assert.Equal(new[] { 80, 90 }, f.gv.Columns.Select(c => c.Width));
                Assert.True(f.gv.Columns[1].Visible);
            }
        }

        [Fact]
        public void AdjustScreenSizeAndPlacementOfTheFormName()
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds, back = Rectangle.Empty, set = new Rectangle(40, 50, 420, 310);
            using (LayoutFrm f = new LayoutFrm())
                Ui.Drive<LayoutFrm>(() => f.ShowDialog(), x => x.Bounds = set, x => x.Close());
            using (LayoutFrm f = new LayoutFrm())
                Ui.Drive<LayoutFrm>(() => f.ShowDialog(), x =>
                {
                    back = x.Bounds;
                    // On a 1920x1080 screen, a factor of 0.5 gives 960x540 centred at 480,270.
                    x.AdjustScreenSize(0.5);
                    Assert.Equal(new Rectangle((screen.Width - screen.Width / 2) / 2, (screen.Height - screen.Height / 2) / 2, screen.Width / 2, screen.Height / 2), x.Bounds);
                    // While LayoutRestoredFromRegistry is true, a factor of 0 keeps the size. When
                    // it is false, 0 gives 90% of the screen width, for example 1728 on a 1920
                    // screen.
                    x.LayoutRestoredFromRegistry = true;
                    x.AdjustScreenSize(0);
                    Assert.Equal(screen.Width / 2, x.Width);
                    x.LayoutRestoredFromRegistry = false;
                    x.AdjustScreenSize(0);
                    Assert.Equal((int)(screen.Width * 0.9), x.Width);
                    x.Close();
                });
            Assert.Equal(set, back);
        }
    }
}
