// Stand-in for DevExpress XtraVerticalGrid (not served by any registry): only what this project calls, built on System.Windows.Forms.DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        internal BaseRow Row;
        string fieldName = "", caption;
        bool readOnly;
        RepositoryItem rowEdit;
        void Changed() { if (Row.Grid != null) Row.Grid.Rebuild(); }
        public string FieldName { get { return fieldName; } set { fieldName = value ?? ""; Changed(); } }
        public string Caption { get { return caption ?? fieldName; } set { caption = value; Changed(); } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; Changed(); } }
        public RepositoryItem RowEdit { get { return rowEdit; } set { rowEdit = value; Changed(); } }
    }

    /// <summary>
    /// AllowSize is kept but never read. Users cannot resize rows whatever its value. In
    /// DevExpress, it decides whether the user may resize a row.
    /// </summary>
    public class VGridOptionsRow { public bool AllowSize { get; set; } = true; }

    public class BaseRow
    {
        bool visible = true;
        internal VGridControl OwnerGrid;
        public BaseRow() { Properties = new RowProperties { Row = this }; ChildRows = new VGridRows(null, this); }
        internal VGridControl Grid { get { return ParentRow != null ? ParentRow.Grid : OwnerGrid; } }
        public string Name { get; set; } = "";
        public bool Visible { get { return visible; } set { visible = value; if (Grid != null) Grid.Rebuild(); } }
        public BaseRow ParentRow { get; internal set; }
        public VGridRows ChildRows { get; private set; }
        public RowProperties Properties { get; private set; }
        /// <summary>
        /// Only TextOptions.HAlignment is read from Appearance, and only Near changes anything: it
        /// left-aligns the row's cells. DevExpress applies a row's whole appearance, such as its
        /// colors and font.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public VGridOptionsRow OptionsRow { get; } = new VGridOptionsRow();
    }

    public class EditorRow : BaseRow
    {
        public EditorRow(string fieldName) { Properties.FieldName = fieldName; }
    }

    public class CategoryRow : BaseRow
    {
        public CategoryRow(string caption) { Properties.Caption = caption; }
    }

    // Rows of the grid (top level) or of a category row; the name indexer also finds rows inside categories.
    public class VGridRows : Collection<BaseRow>
    {
        readonly VGridControl grid;
        readonly BaseRow parent;
        internal VGridRows(VGridControl grid, BaseRow parent) { this.grid = grid; this.parent = parent; }
        public BaseRow this[string name]
        {
            get
            {
                foreach (BaseRow r in this)
                {
                    if (r.Name == name) return r;
                    BaseRow c = r.ChildRows[name];
                    if (c != null) return c;
                }
                return null;
            }
        }
        public new int Add(BaseRow row) { base.Add(row); return Count - 1; }
        VGridControl Grid { get { return parent != null ? parent.Grid : grid; } }
        protected override void InsertItem(int index, BaseRow item)
        {
            base.InsertItem(index, item);
            item.ParentRow = parent;
            item.OwnerGrid = grid;
            if (Grid != null) Grid.Rebuild();
        }
        protected override void RemoveItem(int index)
        {
            this[index].ParentRow = null;
            this[index].OwnerGrid = null;
            base.RemoveItem(index);
            if (Grid != null) Grid.Rebuild();
        }
    }
}

namespace DevExpress.XtraVerticalGrid
{
    public enum LayoutViewStyle { SingleRecordView, MultiRecordView }
    public enum ShowButtonModeEnum { Default }

    public class VGridOptionsBehavior
    {
        internal Action Changed = delegate { };
        bool editable = true;
        public bool Editable { get { return editable; } set { editable = value; Changed(); } }
    }

    // Shows the fields of its DataSource as rows: a caption column and one column per shown record.
    public class VGridControl : Control, ISupportInitialize
    {
        static readonly RepositoryItemTextEdit textItem = new RepositoryItemTextEdit();
        static readonly RepositoryItemCheckEdit boolItem = new RepositoryItemCheckEdit();
        readonly DataGridView dgv = new DataGridView();
        readonly InplaceEditor inplace;
        CurrencyManager cm;
        object dataSource;
        LayoutViewStyle layoutStyle;
        BaseRow focusedRow;
        int updating, rowHeaderWidth = 100;
        bool rebuilding;

        public VGridControl()
        {
            Rows = new VGridRows(this, null);
            OptionsBehavior.Changed = Rebuild;
            dgv.Dock = DockStyle.Fill;
            dgv.AllowUserToAddRows = dgv.AllowUserToDeleteRows = dgv.AllowUserToResizeRows = false;
            dgv.RowHeadersVisible = false;
            dgv.ColumnHeadersVisible = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.MultiSelect = false;
            Controls.Add(dgv);
            inplace = new InplaceEditor(this, dgv, (r, c, v) => SetCellValue((BaseRow)dgv.Rows[r].Tag, RecordAt(c), v));
            dgv.CellClick += (s, e) => ShowEditor(e.RowIndex, e.ColumnIndex);
            dgv.CurrentCellChanged += (s, e) =>
            {
                if (rebuilding) return;
                inplace.Close(true);
                if (dgv.CurrentCell == null) return;
                focusedRow = dgv.Rows[dgv.CurrentCell.RowIndex].Tag as BaseRow;
                if (layoutStyle == LayoutViewStyle.MultiRecordView && dgv.CurrentCell.ColumnIndex > 0 && cm != null) cm.Position = dgv.CurrentCell.ColumnIndex - 1;
            };
            dgv.Scroll += (s, e) => inplace.Close(true);
            dgv.ColumnWidthChanged += (s, e) => { if (e.Column.Index == 0) rowHeaderWidth = e.Column.Width; };
        }

        public VGridRows Rows { get; private set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public VGridOptionsBehavior OptionsBehavior { get; } = new VGridOptionsBehavior();
        /// <summary>
        /// ShowButtonMode is stored, but nothing here reads it. In DevExpress, it decides when
        /// in-place editor buttons are displayed.
        /// </summary>
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public LayoutViewStyle LayoutStyle { get { return layoutStyle; } set { layoutStyle = value; Rebuild(); } }
        public int RowHeaderWidth { get { return rowHeaderWidth; } set { rowHeaderWidth = value; Rebuild(); } }
        public int RecordCount { get { return cm == null ? 0 : cm.Count; } }
        public int FocusedRecord { get { return cm == null ? -1 : cm.Position; } set { if (cm != null) cm.Position = value; } }

        public BaseRow FocusedRow
        {
            get { return focusedRow; }
            set { focusedRow = value; FocusRowCell(); }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (cm != null) { cm.ListChanged -= DataChanged; cm.PositionChanged -= DataChanged; }
                dataSource = value;
                cm = null;
                if (value != null)
                {
                    if (BindingContext == null) BindingContext = new BindingContext();
                    cm = (CurrencyManager)BindingContext[value];
                    cm.ListChanged += DataChanged;
                    cm.PositionChanged += DataChanged;
                    if (Rows.Count == 0)
                    {
                        updating++;
                        foreach (PropertyDescriptor p in cm.GetItemProperties())
                            if (!typeof(IList).IsAssignableFrom(p.PropertyType)) Rows.Add(new EditorRow(p.Name) { Name = "row" + p.Name });
                        updating--;
                    }
                }
                Rebuild();
            }
        }

        void DataChanged(object sender, EventArgs e) { Rebuild(); }

        public void BeginInit() { updating++; }
        public void EndInit() { updating--; Rebuild(); }

        PropertyDescriptor Prop(BaseRow row)
        {
            return cm == null || !(row is EditorRow) ? null : cm.GetItemProperties().Find(row.Properties.FieldName, true);
        }

        int RecordAt(int dgvColumn) { return layoutStyle == LayoutViewStyle.MultiRecordView ? dgvColumn - 1 : FocusedRecord; }

        object CellValue(BaseRow row, int recordIndex)
        {
            PropertyDescriptor p = Prop(row);
            return p == null || recordIndex < 0 || recordIndex >= RecordCount ? null : p.GetValue(cm.List[recordIndex]);
        }

        public void SetCellValue(BaseRow row, int recordIndex, object value)
        {
            PropertyDescriptor p = Prop(row);
            if (p == null || recordIndex < 0 || recordIndex >= RecordCount) return;
            p.SetValue(cm.List[recordIndex], value ?? DBNull.Value);
            Rebuild();
        }

        public void UpdateFocusedRecord()
        {
            inplace.Close(true);
            if (cm != null && cm.Count > 0) cm.EndCurrentEdit();
        }

        public void BestFit()
        {
            dgv.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            if (dgv.Columns.Count > 0) rowHeaderWidth = dgv.Columns[0].Width;
        }

        IEnumerable<BaseRow> ShownRows(VGridRows rows)
        {
            foreach (BaseRow r in rows)
                if (r.Visible)
                {
                    yield return r;
                    foreach (BaseRow c in ShownRows(r.ChildRows)) yield return c;
                }
        }

        RepositoryItem EditorFor(BaseRow row)
        {
            PropertyDescriptor p = Prop(row);
            // Without a RowEdit, a bool field gets the shared check editor and every other type
            // gets the shared text editor. DevExpress picks a default editor by the field's type,
            // such as a date editor for DateTime.
            return row.Properties.RowEdit ?? (p != null && p.PropertyType == typeof(bool) ? (RepositoryItem)boolItem : textItem);
        }

        void ShowEditor(int r, int c)
        {
            if (r < 0 || c < 1 || !OptionsBehavior.Editable) return;
            BaseRow row = dgv.Rows[r].Tag as BaseRow;
            if (!(row is EditorRow) || row.Properties.ReadOnly || RecordAt(c) < 0) return;
            inplace.Show(r, c, EditorFor(row), CellValue(row, RecordAt(c)));
        }

        // Lays the rows and records out again in the DataGridView.
        internal void Rebuild()
        {
            if (updating > 0) return;
            inplace.Close(true);
            rebuilding = true;
            dgv.Rows.Clear();
            dgv.Columns.Clear();
            int records = cm == null ? 0 : layoutStyle == LayoutViewStyle.MultiRecordView ? cm.Count : Math.Min(cm.Count, 1);
            dgv.Columns.Add(new DataGridViewTextBoxColumn { Width = rowHeaderWidth, Frozen = true });
            dgv.Columns[0].DefaultCellStyle.BackColor = SystemColors.Control;
            for (int i = 0; i < records; i++) dgv.Columns.Add(new DataGridViewTextBoxColumn { Width = 150 });
            foreach (BaseRow row in ShownRows(Rows))
            {
                object[] cells = new object[records + 1];
                cells[0] = row.Properties.Caption;
                for (int i = 0; i < records; i++)
                {
                    object v = CellValue(row, layoutStyle == LayoutViewStyle.MultiRecordView ? i : cm.Position);
                    cells[i + 1] = row is EditorRow ? EditorFor(row).GetDisplayText(v) : "";
                }
                int n = dgv.Rows.Add(cells);
                dgv.Rows[n].Tag = row;
                if (row is CategoryRow) dgv.Rows[n].DefaultCellStyle.Font = new Font(dgv.Font, FontStyle.Bold);
                else if (row.Appearance.TextOptions.HAlignment == HorzAlignment.Near) dgv.Rows[n].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            }
            FocusRowCell();
            rebuilding = false;
        }

        void FocusRowCell()
        {
            if (focusedRow == null || dgv.Columns.Count < 2) return;
            foreach (DataGridViewRow r in dgv.Rows)
                if (r.Tag == focusedRow)
                {
                    int c = layoutStyle == LayoutViewStyle.MultiRecordView ? Math.Max(FocusedRecord, 0) + 1 : 1;
                    if (dgv.CurrentCell == null || dgv.CurrentCell.RowIndex != r.Index || dgv.CurrentCell.ColumnIndex != c) dgv.CurrentCell = r.Cells[c];
                    return;
                }
        }

        public void MoveRow(BaseRow row, BaseRow dest, bool before)
        {
            updating++;
            VGridRows from = row.ParentRow != null ? row.ParentRow.ChildRows : Rows;
            from.Remove(row);
            if (dest is CategoryRow && !before) dest.ChildRows.Add(row);
            else
            {
                VGridRows to = dest.ParentRow != null ? dest.ParentRow.ChildRows : Rows;
                to.Insert(to.IndexOf(dest) + (before ? 0 : 1), row);
            }
            updating--;
            Rebuild();
        }
    }
}
