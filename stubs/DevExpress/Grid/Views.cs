// Stand-in for DevExpress XtraGrid views (not served by any registry): only what this project calls, built on System.Windows.Forms.DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ExceptionMode { DisplayError }

    public class OptionsLayoutBase { public string LayoutVersion { get; set; } = ""; }

    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; } = "";
        public virtual GridControl GridControl { get; set; }
        public OptionsLayoutBase OptionsLayout { get; } = new OptionsLayoutBase();
        public void BeginInit() { }
        public virtual void EndInit() { }
    }

    /// <summary>
    /// Carries only RowHandle and Valid here; DevExpress also gives the Row and an ErrorText for
    /// the handler to fill.
    /// </summary>
    public class ValidateRowEventArgs : EventArgs
    {
        public ValidateRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; private set; }
        public bool Valid { get; set; } = true;
    }
    public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);

    public class InvalidRowExceptionEventArgs : EventArgs
    {
        public string ErrorText { get; set; } = "";
        public ExceptionMode ExceptionMode { get; set; }
    }
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    // A view over the grid's rows; row handles are the indexes of the rows as shown (after the source's filter and sort).
    public class ColumnView : BaseView
    {
        static readonly RepositoryItemCheckEdit boolItem = new RepositoryItemCheckEdit();
        GridControl grid;
        InplaceEditor inplace;
        bool inRowValidating, cancelRequested, suppressValidation;
        public GridColumnCollection Columns { get; private set; }
        public OptionsBehavior OptionsBehavior { get; } = new OptionsBehavior();
        public OptionsSelection OptionsSelection { get; } = new OptionsSelection();
        public OptionsView OptionsView { get; } = new OptionsView();
        public OptionsNavigation OptionsNavigation { get; } = new OptionsNavigation();
        public OptionsDetail OptionsDetail { get; } = new OptionsDetail();
        public GridGroupSummaryItemCollection GroupSummary { get; } = new GridGroupSummaryItemCollection();

        public event ValidateRowEventHandler ValidateRow;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event EventHandler ShownEditor, HiddenEditor;
        public event RowCellStyleEventHandler RowCellStyle;
        public event RowCellClickEventHandler RowCellClick;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
            Action sync = SyncColumns;
            OptionsBehavior.Changed = OptionsSelection.Changed = OptionsView.Changed = sync;
        }

        DataGridView Dgv { get { return grid == null ? null : grid.Dgv; } }
        CurrencyManager CM { get { return grid == null ? null : grid.CM; } }
        IList List { get { return CM == null ? null : CM.List; } }
        public object DataSource { get { return List; } }
        public int DataRowCount { get { return List == null ? 0 : List.Count; } }
        public BaseEdit ActiveEditor { get { return inplace == null ? null : inplace.Editor; } }

        public override GridControl GridControl
        {
            get { return grid; }
            set
            {
                if (grid == value || value == null) return;
                grid = value;
                Attach(value.Dgv);
                if (value.MainView != this) value.MainView = this;
            }
        }

        PropertyDescriptor Prop(string field)
        {
            return CM == null ? null : CM.GetItemProperties().Find(field, true);
        }

        internal RepositoryItem DefaultItem(GridColumn c)
        {
            PropertyDescriptor p = Prop(c.FieldName);
            return p != null && p.PropertyType == typeof(bool) ? boolItem : null;
        }

        GridColumn ColumnAt(int dgvIndex)
        {
            return dgvIndex < 0 ? null : Columns.FirstOrDefault(c => c.DgvColumn != null && c.DgvColumn.Index == dgvIndex);
        }

        object RowObject(int rowHandle)
        {
            return List != null && rowHandle >= 0 && rowHandle < List.Count ? List[rowHandle] : null;
        }

        internal void OnBind()
        {
            if (CM != null && Columns.Count == 0)
            {
                int i = 0;
                foreach (PropertyDescriptor p in CM.GetItemProperties())
                    if (!typeof(IList).IsAssignableFrom(p.PropertyType))
                        Columns.Add(new GridColumn { FieldName = p.Name, Name = "col" + p.Name, VisibleIndex = i++ });
            }
            SyncColumns();
        }

        // Mirrors the columns and options on the DataGridView.
        internal void SyncColumns()
        {
            DataGridView dgv = Dgv;
            if (dgv == null || grid.Updating) return;
            foreach (DataGridViewColumn dc in dgv.Columns.Cast<DataGridViewColumn>().ToList())
                if (!Columns.Any(c => c.DgvColumn == dc)) dgv.Columns.Remove(dc);
            bool editable = OptionsBehavior.Editable;
            foreach (GridColumn c in Columns)
            {
                if (c.DgvColumn == null) c.DgvColumn = new DataGridViewTextBoxColumn();
                DataGridViewColumn dc = c.DgvColumn;
                if (dc.DataGridView == null) dgv.Columns.Add(dc);
                dc.Name = c.Name;
                dc.DataPropertyName = c.FieldName;
                dc.HeaderText = c.Caption;
                dc.Width = Math.Max(c.Width, 5);
                dc.ReadOnly = !editable || !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly;
                dc.Visible = c.Visible;
            }
            int n = 0;
            foreach (GridColumn c in VisibleColumns.Concat(Columns.Where(c => !c.Visible)))
                c.DgvColumn.DisplayIndex = n++;
            IBindingList bl = List as IBindingList;
            dgv.MultiSelect = OptionsSelection.MultiSelect;
            dgv.AllowUserToAddRows = editable && OptionsView.NewItemRowPosition != NewItemRowPosition.None
                && OptionsBehavior.AllowAddRows != DefaultBoolean.False && (bl == null || bl.AllowNew);
            dgv.AllowUserToDeleteRows = editable && OptionsBehavior.AllowDeleteRows == DefaultBoolean.True;
            grid.Footer.Visible = OptionsView.ShowFooter;
            RefreshFooter();
        }

        internal void RefreshFooter() { if (grid != null) grid.Footer.Invalidate(); }

        void Attach(DataGridView dgv)
        {
            inplace = new InplaceEditor(grid, dgv, (r, c, v) => SetRowCellValue(r, ColumnAt(c), v));
            inplace.Shown += (s, e) => { if (ShownEditor != null) ShownEditor(this, EventArgs.Empty); };
            inplace.Hidden += (s, e) => { if (HiddenEditor != null) HiddenEditor(this, EventArgs.Empty); };
            dgv.CellFormatting += (s, e) =>
            {
                GridColumn c = ColumnAt(e.ColumnIndex);
                if (c == null || e.RowIndex < 0) return;
                if (c.ColumnEdit != null || c.DisplayFormat.FormatString != "" || DefaultItem(c) != null)
                {
                    e.Value = c.GetDisplayText(e.Value);
                    e.FormattingApplied = true;
                }
                if (c.AppearanceCell.TextOptions.HAlignment == HorzAlignment.Near) e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                if (RowCellStyle == null) return;
                RowCellStyleEventArgs a = new RowCellStyleEventArgs(c);
                RowCellStyle(this, a);
                // Only BackColor is taken from the handler's appearance here; DevExpress also
                // applies ForeColor, Font and its other settings.
                if (!a.Appearance.BackColor.IsEmpty) e.CellStyle.BackColor = a.Appearance.BackColor;
            };
            dgv.CellBeginEdit += (s, e) =>
            {
                GridColumn c = ColumnAt(e.ColumnIndex);
                RepositoryItem ri = c == null ? null : c.ColumnEdit ?? DefaultItem(c);
                if (ri == null) return;
                e.Cancel = true;
                int r = e.RowIndex, col = e.ColumnIndex;
                object v = GetRowCellValue(r, c);
                grid.BeginInvoke((Action)(() => inplace.Show(r, col, ri, v)));
            };
            dgv.EditingControlShowing += (s, e) => { if (ShownEditor != null) ShownEditor(this, EventArgs.Empty); };
            dgv.CellEndEdit += (s, e) => { if (HiddenEditor != null) HiddenEditor(this, EventArgs.Empty); };
            dgv.CurrentCellChanged += (s, e) => inplace.Close(true);
            dgv.Scroll += (s, e) => { inplace.Close(true); RefreshFooter(); };
            dgv.CellClick += (s, e) =>
            {
                GridColumn c = ColumnAt(e.ColumnIndex);
                if (c != null && e.RowIndex >= 0 && RowCellClick != null)
                    RowCellClick(this, new RowCellClickEventArgs(c, GetRowCellValue(e.RowIndex, c)));
            };
            dgv.ColumnWidthChanged += (s, e) =>
            {
                GridColumn c = ColumnAt(e.Column.Index);
                if (c != null) c.SetWidth(e.Column.Width);
                RefreshFooter();
            };
            dgv.DataError += (s, e) =>
            {
                e.ThrowException = false;
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0) dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = e.Exception.Message;
            };
            dgv.RowValidating += (s, e) =>
            {
                if (suppressValidation || !RowDirty(e.RowIndex)) return;
                inRowValidating = true;
                try { if (!ValidateRowAt(e.RowIndex)) e.Cancel = true; }
                finally { inRowValidating = false; }
                if (!cancelRequested) return;
                // A row cancelled from ValidateRow is dropped once the DataGridView has left this event.
                e.Cancel = true;
                grid.BeginInvoke((Action)DropCurrentRow);
            };
            dgv.MouseUp += (s, e) =>
            {
                if (e.Button != MouseButtons.Right) return;
                DataGridView.HitTestInfo hi = dgv.HitTest(e.X, e.Y);
                GridMenuType t = hi.Type == DataGridViewHitTestType.ColumnHeader ? GridMenuType.Column : GridMenuType.Row;
                if (t == GridMenuType.Row && hi.RowIndex >= 0) FocusedRowHandle = hi.RowIndex;
                PopupMenuShowingEventArgs a = new PopupMenuShowingEventArgs(t, new GridViewMenu());
                if (PopupMenuShowing != null) PopupMenuShowing(this, a);
                a.Menu.ShowPopup(dgv, e.Location);
            };
            grid.Footer.Paint += (s, e) => PaintFooter(e.Graphics);
            dgv.HandleCreated += (s, e) =>
            {
                // The DataGridView resets focus and selection when it first shows; set before, they are put back.
                int f = FocusedRowHandle;
                int[] sel = OptionsSelection.MultiSelect ? GetSelectedRows() : null;
                dgv.BeginInvoke((Action)(() =>
                {
                    if (f < 0 || f >= dgv.Rows.Count) return;
                    FocusedRowHandle = f;
                    if (sel == null) return;
                    dgv.ClearSelection();
                    foreach (int r in sel) if (r < dgv.Rows.Count) dgv.Rows[r].Selected = true;
                }));
            };
        }

        void PaintFooter(Graphics g)
        {
            DataGridView dgv = Dgv;
            foreach (GridColumn c in Columns)
            {
                if (!c.Visible || c.SummaryItem.SummaryType != SummaryItemType.Sum || c.DgvColumn == null || c.DgvColumn.Index < 0) continue;
                Rectangle rc = dgv.GetColumnDisplayRectangle(c.DgvColumn.Index, true);
                if (rc.Width <= 0) continue;
                rc = new Rectangle(rc.X, 2, rc.Width - 2, grid.Footer.Height - 4);
                string f = c.SummaryItem.DisplayFormat == "" ? "{0}" : c.SummaryItem.DisplayFormat;
                TextRenderer.DrawText(g, string.Format(f, ColumnSum(c)), dgv.Font, rc, dgv.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
        }

        internal double ColumnSum(GridColumn c)
        {
            double s = 0;
            for (int i = 0; i < DataRowCount; i++)
            {
                object v = GetRowCellValue(i, c);
                if (v != null && !(v is DBNull)) s += Convert.ToDouble(v);
            }
            return s;
        }

        bool RowDirty(int rowHandle)
        {
            DataRowView drv = RowObject(rowHandle) as DataRowView;
            return (Dgv.CurrentCellAddress.Y == rowHandle && Dgv.IsCurrentRowDirty) || (drv != null && (drv.IsEdit || drv.IsNew));
        }

        bool ValidateRowAt(int rowHandle)
        {
            if (ValidateRow == null) return true;
            DataGridView dgv = Dgv;
            if (rowHandle >= 0 && rowHandle < dgv.Rows.Count)
            {
                dgv.Rows[rowHandle].ErrorText = "";
                foreach (DataGridViewCell cell in dgv.Rows[rowHandle].Cells) cell.ErrorText = "";
            }
            ValidateRowEventArgs a = new ValidateRowEventArgs(rowHandle);
            ValidateRow(this, a);
            if (a.Valid) return true;
            // ExceptionMode is not read here: the ErrorText just goes on the row header, with no
            // message box such as DevExpress shows for DisplayError.
            InvalidRowExceptionEventArgs x = new InvalidRowExceptionEventArgs();
            if (InvalidRowException != null) InvalidRowException(this, x);
            if (rowHandle >= 0 && rowHandle < dgv.Rows.Count)
                dgv.Rows[rowHandle].ErrorText = x.ErrorText;
            return false;
        }

        /// <summary>
        /// Handles here are plain row indexes from 0; DevExpress also uses negative handles, such
        /// as for the new item row and group rows.
        /// </summary>
        public int FocusedRowHandle
        {
            get
            {
                if (Dgv == null) return -1;
                int r = Dgv.CurrentCellAddress.Y;
                return r >= 0 ? r : (CM != null && CM.Count > 0 ? CM.Position : -1);
            }
            set
            {
                DataGridView dgv = Dgv;
                if (dgv == null || value < 0 || value >= dgv.Rows.Count) return;
                int[] sel = dgv.MultiSelect ? GetSelectedRows() : null;
                int x = dgv.CurrentCellAddress.X;
                DataGridViewColumn dc = x >= 0 && x < dgv.Columns.Count && dgv.Columns[x].Visible ? dgv.Columns[x] : dgv.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                int cur = dgv.CurrentCellAddress.Y;
                if (cur >= 0 && cur != value && RowDirty(cur) && !ValidateRowAt(cur)) return;
                if (value >= dgv.Rows.Count) return;
                suppressValidation = true;
                try { if (dc != null) dgv.CurrentCell = dgv.Rows[value].Cells[dc.Index]; }
                finally { suppressValidation = false; }
                if (dgv.CurrentCellAddress.Y != value && value < DataRowCount) CM.Position = value;
                if (sel == null) { dgv.Rows[value].Selected = true; return; }
                dgv.ClearSelection();
                foreach (int r in sel) dgv.Rows[r].Selected = true;
            }
        }

        public GridColumn FocusedColumn
        {
            get { return Dgv == null ? null : ColumnAt(Dgv.CurrentCellAddress.X); }
            set { int r = FocusedRowHandle; if (r >= 0 && value != null && value.Visible) Dgv.CurrentCell = Dgv.Rows[r].Cells[value.DgvColumn.Index]; }
        }

        public DataRow GetDataRow(int rowHandle)
        {
            DataRowView drv = RowObject(rowHandle) as DataRowView;
            return drv == null ? null : drv.Row;
        }

        public DataRow GetFocusedDataRow() { return GetDataRow(FocusedRowHandle); }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            object item = RowObject(rowHandle);
            PropertyDescriptor p = column == null || item == null ? null : Prop(column.FieldName);
            return p == null ? null : p.GetValue(item);
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (column == null) return;
            if (rowHandle >= DataRowCount && rowHandle == Dgv.Rows.Count - 1 && Dgv.AllowUserToAddRows) { AddNewRow(); rowHandle = FocusedRowHandle; }
            object item = RowObject(rowHandle);
            PropertyDescriptor p = Prop(column.FieldName);
            if (item == null || p == null) return;
            IEditableObject ed = item as IEditableObject;
            if (ed != null) ed.BeginEdit();
            p.SetValue(item, value ?? DBNull.Value);
            if (rowHandle != FocusedRowHandle && ed != null) ed.EndEdit();
            Dgv.InvalidateRow(rowHandle);
            RefreshFooter();
        }

        public void SetFocusedRowCellValue(GridColumn column, object value) { SetRowCellValue(FocusedRowHandle, column, value); }

        public int LocateByValue(int startRowHandle, GridColumn column, object value)
        {
            int n = DataRowCount;
            for (int k = 0; k < n; k++)
            {
                int i = (Math.Max(startRowHandle, 0) + k) % n;
                object v = GetRowCellValue(i, column);
                if (object.Equals(v, value) || (v != null && value != null && Convert.ToString(v) == Convert.ToString(value))) return i;
            }
            return -1;
        }

        public void AddNewRow()
        {
            if (CM == null) return;
            inplace.Close(true);
            Dgv.EndEdit();
            DataRowView cur = CM.Count > 0 ? CM.Current as DataRowView : null;
            if (cur != null && cur.IsNew) return;
            bool allow = Dgv.AllowUserToAddRows;
            Dgv.AllowUserToAddRows = false;
            CM.AddNew();
            Dgv.AllowUserToAddRows = allow;
            FocusedRowHandle = CM.Position;
        }

        /// <summary>
        /// Internal here, while public in DevExpress; only rows that are DataRowView are deleted,
        /// and other list items are left alone.
        /// </summary>
        internal void DeleteRow(int rowHandle)
        {
            DataRowView drv = RowObject(rowHandle) as DataRowView;
            if (drv != null) drv.Delete();
        }

        public void PostEditor()
        {
            if (inplace != null && inplace.Editor != null) inplace.Post();
            else if (Dgv != null && Dgv.IsCurrentCellInEditMode) Dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        public void CloseEditor()
        {
            if (inplace != null) inplace.Close(true);
            if (Dgv != null && Dgv.IsCurrentCellInEditMode) Dgv.EndEdit();
        }

        public bool UpdateCurrentRow()
        {
            CloseEditor();
            int r = FocusedRowHandle;
            DataRowView drv = RowObject(r) as DataRowView;
            if (drv == null || !RowDirty(r)) return true;
            if (!ValidateRowAt(r)) return false;
            if (drv.IsEdit || drv.IsNew) drv.EndEdit();
            return true;
        }

        public void CancelUpdateCurrentRow()
        {
            if (inRowValidating) cancelRequested = true; else DropCurrentRow();
        }

        void DropCurrentRow()
        {
            cancelRequested = false;
            if (inplace != null) inplace.Close(false);
            Dgv.CancelEdit();
            DataRowView drv = RowObject(FocusedRowHandle) as DataRowView;
            if (drv == null || !(drv.IsEdit || drv.IsNew)) return;
            if (drv.IsNew)
            {
                suppressValidation = true;
                Dgv.CurrentCell = null;
                suppressValidation = false;
            }
            drv.CancelEdit();
        }

        public void SetColumnError(GridColumn column, string errorText)
        {
            int r = FocusedRowHandle;
            if (r < 0 || r >= Dgv.Rows.Count) return;
            if (column == null || column.DgvColumn == null) Dgv.Rows[r].ErrorText = errorText;
            else Dgv.Rows[r].Cells[column.DgvColumn.Index].ErrorText = errorText;
        }

        public void BestFitColumns()
        {
            if (Dgv == null) return;
            Dgv.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            foreach (GridColumn c in Columns) if (c.DgvColumn != null && c.DgvColumn.Index >= 0) c.SetWidth(c.DgvColumn.Width);
        }

        public void SelectRow(int rowHandle)
        {
            if (Dgv != null && rowHandle >= 0 && rowHandle < Dgv.Rows.Count) Dgv.Rows[rowHandle].Selected = true;
        }
        public void SelectAll() { if (Dgv != null) Dgv.SelectAll(); }
        public void ClearSelection() { if (Dgv != null) Dgv.ClearSelection(); }
        /// <summary>
        /// Empty here; in DevExpress these bracket a batch of selection changes so that
        /// SelectionChanged fires once at the end.
        /// </summary>
        public void BeginSelection() { }
        public void EndSelection() { }

        public int[] GetSelectedRows()
        {
            if (Dgv == null) return new int[0];
            if (!OptionsSelection.MultiSelect) return FocusedRowHandle >= 0 && FocusedRowHandle < DataRowCount ? new[] { FocusedRowHandle } : new int[0];
            return Dgv.SelectedRows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Index).OrderBy(i => i).ToArray();
        }
        public int SelectedRowsCount { get { return GetSelectedRows().Length; } }

        List<GridColumn> VisibleColumns { get { return Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList(); } }

        object ExportValue(GridColumn c, object v)
        {
            RepositoryItem ri = c.ColumnEdit;
            return ri is RepositoryItemLookUpEdit || (ri is RepositoryItemButtonEdit && !(ri is RepositoryItemDateEdit)) ? c.GetDisplayText(v) : v;
        }

        public void ExportToXlsx(string filePath)
        {
            List<GridColumn> cols = VisibleColumns;
            using (ClosedXML.Excel.XLWorkbook wb = new ClosedXML.Excel.XLWorkbook())
            {
                ClosedXML.Excel.IXLWorksheet ws = wb.Worksheets.Add("Sheet1");
                for (int j = 0; j < cols.Count; j++) ws.Cell(1, j + 1).Value = cols[j].Caption;
                for (int i = 0; i < DataRowCount; i++)
                    for (int j = 0; j < cols.Count; j++)
                    {
                        object v = ExportValue(cols[j], GetRowCellValue(i, cols[j]));
                        if (v != null && !(v is DBNull)) ws.Cell(i + 2, j + 1).Value = v;
                    }
                wb.SaveAs(filePath);
            }
        }

        public void ExportToDocx(string filePath)
        {
            List<GridColumn> cols = VisibleColumns;
            var W = new Func<string, DocumentFormat.OpenXml.Wordprocessing.TableCell>(t =>
                new DocumentFormat.OpenXml.Wordprocessing.TableCell(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(
                    new DocumentFormat.OpenXml.Wordprocessing.Run(new DocumentFormat.OpenXml.Wordprocessing.Text(t ?? "")))));
            var table = new DocumentFormat.OpenXml.Wordprocessing.Table(new DocumentFormat.OpenXml.Wordprocessing.TableProperties(
                new DocumentFormat.OpenXml.Wordprocessing.TableBorders(
                    new DocumentFormat.OpenXml.Wordprocessing.InsideHorizontalBorder { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single, Size = 4 },
                    new DocumentFormat.OpenXml.Wordprocessing.InsideVerticalBorder { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single, Size = 4 },
                    new DocumentFormat.OpenXml.Wordprocessing.TopBorder { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single, Size = 4 },
                    new DocumentFormat.OpenXml.Wordprocessing.BottomBorder { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single, Size = 4 },
                    new DocumentFormat.OpenXml.Wordprocessing.LeftBorder { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single, Size = 4 },
                    new DocumentFormat.OpenXml.Wordprocessing.RightBorder { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single, Size = 4 })));
            table.Append(new DocumentFormat.OpenXml.Wordprocessing.TableRow(cols.Select(c => W(c.Caption))));
            for (int i = 0; i < DataRowCount; i++)
                table.Append(new DocumentFormat.OpenXml.Wordprocessing.TableRow(cols.Select(c => W(c.GetDisplayText(GetRowCellValue(i, c))))));
            using (var doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Create(filePath, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var part = doc.AddMainDocumentPart();
                part.Document = new DocumentFormat.OpenXml.Wordprocessing.Document(new DocumentFormat.OpenXml.Wordprocessing.Body(table));
                part.Document.Save();
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    public enum NewItemRowPosition { None, Bottom }
    public enum GridMenuType { Column, Row }

    public class ViewOptions { internal Action Changed = delegate { }; }

    public class OptionsBehavior : ViewOptions
    {
        bool editable = true;
        DefaultBoolean allowAdd = DefaultBoolean.Default, allowDelete = DefaultBoolean.Default;
        public bool Editable { get { return editable; } set { editable = value; Changed(); } }
        public DefaultBoolean AllowAddRows { get { return allowAdd; } set { allowAdd = value; Changed(); } }
        public DefaultBoolean AllowDeleteRows { get { return allowDelete; } set { allowDelete = value; Changed(); } }
    }

    public class OptionsSelection : ViewOptions
    {
        bool multiSelect;
        public bool MultiSelect { get { return multiSelect; } set { multiSelect = value; Changed(); } }
        public bool InvertSelection { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class OptionsView : ViewOptions
    {
        bool showFooter;
        NewItemRowPosition newItemRow;
        /// <summary>
        /// Only stored; no group panel is drawn here, unlike DevExpress, which shows one above the
        /// rows when true.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowFooter { get { return showFooter; } set { showFooter = value; Changed(); } }
        public NewItemRowPosition NewItemRowPosition { get { return newItemRow; } set { newItemRow = value; Changed(); } }
    }

    public class OptionsNavigation { public bool EnterMoveNextColumn { get; set; } }
    public class OptionsDetail { public bool EnableMasterViewMode { get; set; } = true; }

    public class GridView : ColumnView
    {
    }

    public class GridViewMenu : DXPopupMenu { }

    /// <summary>
    /// DevExpress also passes HitInfo, Point and an Allow flag; here the menu is always shown after
    /// the handlers run.
    /// </summary>
    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, GridViewMenu menu) { MenuType = menuType; Menu = menu; }
        public GridMenuType MenuType { get; private set; }
        public GridViewMenu Menu { get; private set; }
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>
    /// Carries only Column here; DevExpress also passes RowHandle and CellValue, so handlers here
    /// cannot style by row.
    /// </summary>
    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(GridColumn column) { Column = column; }
        public GridColumn Column { get; private set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    /// <summary>
    /// DevExpress also gives RowHandle, Button and Clicks here; only Column and CellValue are
    /// passed.
    /// </summary>
    public class RowCellClickEventArgs : EventArgs
    {
        public RowCellClickEventArgs(GridColumn column, object cellValue) { Column = column; CellValue = cellValue; }
        public GridColumn Column { get; private set; }
        public object CellValue { get; private set; }
    }
    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);
}
