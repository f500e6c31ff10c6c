/*
 * Dialog that lists a DataTable in a grid and lets the user pick one row, or several. The caller
 * reads Res, the ColumnToReturn value or values, and in single-select mode ResDatarow, after an OK
 * result. Flags is a ";"-separated token string: ShowGroupPanel, MultiSelect and NoIsActiveFilter
 * are read here, and the whole string is also appended to the SetupGrid flags. In multi-select
 * mode Res is a comma-separated list and a Tools bar offers select all and clear all; a
 * double-click on the grid acts like OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using EvroLia;
using System.Data;
using ILStandardLIB;

namespace EvroLia
{
    public class ilSelFromDT : ilFormDialog
    {
        private DevExpress.XtraGrid.Views.Grid.GridView xgvSelFromDT;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiSelectAll;
        private DevExpress.XtraBars.BarButtonItem bbiClearSelection;
        protected DevExpress.XtraGrid.GridControl xgcSelFromDT;
        public DevExpress.XtraBars.BarManager bmSelFromDT;
        /// <summary>
        /// Stays "" until OK succeeds; in multi-select mode it becomes "0" when no row is selected.
        /// </summary>
        private string fRes = "";
        private string fColumnToReturn = "";
        /// <summary>
        /// Set only in single-select mode.
        /// </summary>
        private DataRow fResDataRow = null;
        private string fFlags = "";

        private System.ComponentModel.IContainer components = null;

        public ilSelFromDT()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();         
        }

        public ilSelFromDT(System.Guid operationId)
            : base(operationId)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// GoToRow set to DBNull means no preselection. In single-select mode it is a value looked
        /// up in ColumnToReturn; in multi-select mode it is a comma-separated list of integers.
        /// </summary>
        public ilSelFromDT(System.Guid operationId, DataTable aDatatable, string aFrmCode, string ColumnsToShow, string ColumnToReturn, string Caption, Object GoToRow, string Flags)
            : base(operationId)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            PrepareControls(null);

            // With no table, the dialog keeps its default caption and an empty grid.
            if (aDatatable == null) return;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.FrmCode = aFrmCode;
            // fFlags has to be set before GetDataView runs as an argument to SetupGrid, because
            // GetDataView reads it.
            this.fFlags = Flags;
            this.Text = Caption;
            fColumnToReturn = ColumnToReturn;

            // ColumnsToShow "Code,Name" and Flags "MultiSelect=1" give
            // "FieldsToShow=Code,Name;IsReadOnly=1;MultiSelect=1".
            SetupGrid(this.xgvSelFromDT, GetDataView(aDatatable), string.Format("FieldsToShow={0};IsReadOnly=1;" + Flags, ColumnsToShow));
            this.xgvSelFromDT.OptionsView.ShowGroupPanel = ilLIB.ReadToken("ShowGroupPanel", fFlags, ";") == "1";
            this.xgvSelFromDT.OptionsSelection.MultiSelect = ilLIB.ReadToken("MultiSelect", fFlags, ";") == "1";

            this.xgvSelFromDT.BestFitColumns();

            // The Tools bar with Select all and Clear all is shown only for multi-select.
            this.bmSelFromDT.Bars["Tools"].Visible = this.xgvSelFromDT.OptionsSelection.MultiSelect;

            if (!(GoToRow is System.DBNull))
                if (!xgvSelFromDT.OptionsSelection.MultiSelect)
                    this.xgvSelFromDT.FocusedRowHandle = this.xgvSelFromDT.LocateByValue(1, this.xgvSelFromDT.Columns[ColumnToReturn], GoToRow);
                else
                {
                    string totalGoTo = GoToRow.ToString();
                    int firstValue = 0;

                    // Selection changes are batched between BeginSelection and EndSelection.
                    this.xgvSelFromDT.BeginSelection();
                    while (totalGoTo != "")
                    {
                        // Each token goes through Convert.ToInt32, so the values must be integers.
                        // "5,7" selects the rows holding 5 and 7 and then focuses 5; focus is only
                        // set when the first recorded value is above zero.
                        int curValue = Convert.ToInt32(ILStandardLIB.ilStandardLIB.StrUpToToken(ref totalGoTo, ","));
                        if (firstValue == 0) firstValue = curValue;

                        this.xgvSelFromDT.SelectRow(this.xgvSelFromDT.LocateByValue(1, this.xgvSelFromDT.Columns[ColumnToReturn], curValue));
                    }
                    this.xgvSelFromDT.EndSelection();

                    if (firstValue > 0)
                        this.xgvSelFromDT.FocusedRowHandle = this.xgvSelFromDT.LocateByValue(1, this.xgvSelFromDT.Columns[ColumnToReturn], firstValue);
                }
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, this.bmSelFromDT);
        }

        private DataView GetDataView(DataTable aDatatable)
        {
            DataView dvDataTable = new DataView(aDatatable);

            // Unless NoIsActiveFilter=1, a table that has an IsActive column shows only the rows
            // where it equals 1.
            if (ilLIB.ReadToken("NoIsActiveFilter", fFlags, ";") != "1")
            {
                string isActiveColumn = "IsActive";
                if (aDatatable.Columns[isActiveColumn] != null)
                    dvDataTable.RowFilter = string.Format("{0} = 1", isActiveColumn); // Only active rows need to be visible in select lists
            }

            return dvDataTable;
        }

        public DataRow ResDatarow
        {
            get
            {
                return this.fResDataRow;
            }
        }

        public string Res
        {
            get
            {
                return this.fRes;
            }
        }

        public DevExpress.XtraGrid.Views.Grid.GridView SelGridView
        {
            get
            {
                return this.xgvSelFromDT;
            }
        }

        #region Event handling methods

        /// <summary>
        /// In multi-select mode, the ColumnToReturn values of the selected rows are joined: rows
        /// holding 3 and 8 build ",3,8", and the leading comma is dropped to give "3,8". In
        /// single-select mode, with no focused row the handler returns without setting
        /// DialogResult, so the dialog stays open; the designer sets btnOk's DialogResult to None,
        /// so only this handler closes the dialog with OK.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            if (this.xgvSelFromDT.OptionsSelection.MultiSelect)
            {
                this.fRes = "";

                for (int i = 0; i <= this.xgvSelFromDT.SelectedRowsCount - 1; i++)
                {
                    DataRow aDataRow = this.xgvSelFromDT.GetDataRow(this.xgvSelFromDT.GetSelectedRows()[i]);
                    if (aDataRow != null)
                        this.fRes = this.fRes + "," + aDataRow[this.fColumnToReturn].ToString();
                }

                if (this.fRes != "") this.fRes = this.fRes.Remove(0, 1);
                else this.fRes = "0";
            }
            else
            {
                this.fResDataRow = this.xgvSelFromDT.GetFocusedDataRow();
                if (this.fResDataRow == null) return;

                this.fRes = this.fResDataRow[this.fColumnToReturn].ToString();
            }

            base.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// A double-click anywhere on the grid control runs the same logic as OK.
        /// </summary>
        private void xgcSelFromDT_DoubleClick(object sender, System.EventArgs e)
        {
            this.btnOk_Click(sender, e);
        }

        #endregion

        private void bbiSelectAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.xgvSelFromDT.SelectAll();
        }

        private void bbiClearSelection_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.xgvSelFromDT.ClearSelection();
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.xgcSelFromDT = new DevExpress.XtraGrid.GridControl();
            this.xgvSelFromDT = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.bmSelFromDT = new DevExpress.XtraBars.BarManager();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiSelectAll = new DevExpress.XtraBars.BarButtonItem();
            this.bbiClearSelection = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgcSelFromDT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvSelFromDT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmSelFromDT)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(293, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(380, 8);
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 458);
            this.pcDialog.Size = new System.Drawing.Size(467, 43);
            // 
            // xgcSelFromDT
            // 
            this.xgcSelFromDT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgcSelFromDT.Location = new System.Drawing.Point(0, 49);
            this.xgcSelFromDT.MainView = this.xgvSelFromDT;
            this.xgcSelFromDT.Name = "xgcSelFromDT";
            this.xgcSelFromDT.Size = new System.Drawing.Size(467, 409);
            this.xgcSelFromDT.TabIndex = 1;
            this.xgcSelFromDT.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvSelFromDT});
            this.xgcSelFromDT.DoubleClick += new System.EventHandler(this.xgcSelFromDT_DoubleClick);
            // 
            // xgvSelFromDT
            // 
            this.xgvSelFromDT.GridControl = this.xgcSelFromDT;
            this.xgvSelFromDT.Name = "xgvSelFromDT";
            this.xgvSelFromDT.OptionsView.ShowGroupPanel = false;
            // 
            // bmSelFromDT
            // 
            this.bmSelFromDT.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmSelFromDT.DockControls.Add(this.barDockControlTop);
            this.bmSelFromDT.DockControls.Add(this.barDockControlBottom);
            this.bmSelFromDT.DockControls.Add(this.barDockControlLeft);
            this.bmSelFromDT.DockControls.Add(this.barDockControlRight);
            this.bmSelFromDT.Form = this;
            this.bmSelFromDT.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiSelectAll,
            this.bbiClearSelection});
            this.bmSelFromDT.MainMenu = this.bar2;
            this.bmSelFromDT.MaxItemId = 2;
            this.bmSelFromDT.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSelectAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiClearSelection)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiSelectAll
            // 
            this.bbiSelectAll.Caption = "Select all";
            this.bbiSelectAll.Id = 0;
            this.bbiSelectAll.Name = "bbiSelectAll";
            this.bbiSelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSelectAll_ItemClick);
            // 
            // bbiClearSelection
            // 
            this.bbiClearSelection.Caption = "Clear all";
            this.bbiClearSelection.Id = 1;
            this.bbiClearSelection.Name = "bbiClearSelection";
            this.bbiClearSelection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiClearSelection_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 1;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            this.bar2.Visible = false;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            this.bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(467, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 501);
            this.barDockControlBottom.Size = new System.Drawing.Size(467, 22);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 452);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(467, 49);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 452);
            // 
            // ilSelFromDT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(467, 523);
            this.Controls.Add(this.xgcSelFromDT);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "ilSelFromDT";
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.xgcSelFromDT, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgcSelFromDT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvSelFromDT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmSelFromDT)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
