// Stand-in for DevExpress XtraGrid columns and summaries (not served by any registry): only what this project calls, built on System.Windows.Forms.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.Data
{
    /// <summary>
    /// Only None and Sum exist here; DevExpress also defines Count, Min, Max, Average and Custom.
    /// </summary>
    public enum SummaryItemType { None, Sum }
}

namespace DevExpress.Data.Filtering
{
    internal static class FilteringNamespace { }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        internal Action Changed = delegate { };
        bool allowEdit = true, readOnly;
        public bool AllowEdit { get { return allowEdit; } set { allowEdit = value; Changed(); } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; Changed(); } }
        /// <summary>
        /// AllowFocus and ShowInCustomizationForm are only stored here; in DevExpress a column with
        /// AllowFocus false cannot take focus.
        /// </summary>
        public bool AllowFocus { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public class GridColumnSummaryItem
    {
        internal Action Changed = delegate { };
        SummaryItemType summaryType;
        string displayFormat = "";
        public SummaryItemType SummaryType { get { return summaryType; } set { summaryType = value; Changed(); } }
        public string DisplayFormat { get { return displayFormat; } set { displayFormat = value; Changed(); } }
    }

    // A column of a ColumnView: shows the source field FieldName; VisibleIndex -1 means hidden.
    public class GridColumn
    {
        string fieldName = "", caption, name = "";
        int visibleIndex = -1, width = 75;
        RepositoryItem columnEdit;
        internal ColumnView View;
        internal System.Windows.Forms.DataGridViewColumn DgvColumn;

        public GridColumn()
        {
            OptionsColumn.Changed = Sync;
            SummaryItem.Changed = () => { if (View != null) View.RefreshFooter(); };
        }
        void Sync() { if (View != null) View.SyncColumns(); }
        internal void SetWidth(int w) { width = w; }

        public string Name { get { return name; } set { name = value ?? ""; } }
        public string FieldName { get { return fieldName; } set { fieldName = value ?? ""; Sync(); } }
        public string Caption { get { return caption ?? fieldName; } set { caption = value; Sync(); } }
        public int Width { get { return width; } set { width = value; Sync(); } }
        public RepositoryItem ColumnEdit { get { return columnEdit; } set { columnEdit = value; Sync(); } }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public GridColumnSummaryItem SummaryItem { get; } = new GridColumnSummaryItem();
        public bool ReadOnly { get { return OptionsColumn.ReadOnly; } }
        public bool Visible
        {
            get { return visibleIndex >= 0; }
            set { if (value != Visible) VisibleIndex = value ? int.MaxValue : -1; }
        }
        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                if (View == null) { visibleIndex = value < 0 ? -1 : value; return; }
                var vis = View.Columns.Where(c => c != this && c.visibleIndex >= 0).OrderBy(c => c.visibleIndex).ToList();
                if (value >= 0) vis.Insert(Math.Min(value, vis.Count), this); else visibleIndex = -1;
                for (int i = 0; i < vis.Count; i++) vis[i].visibleIndex = i;
                Sync();
            }
        }

        internal string GetDisplayText(object value)
        {
            RepositoryItem ri = columnEdit ?? View?.DefaultItem(this);
            return ri != null ? ri.GetDisplayText(value) : DisplayFormat.Format(value);
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        readonly ColumnView view;
        internal GridColumnCollection(ColumnView view) { this.view = view; }
        public GridColumn this[string fieldName]
        {
            get
            {
                return this.FirstOrDefault(c => c.FieldName == fieldName)
                    ?? this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
            }
        }
        public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) Add(c); }
        protected override void InsertItem(int index, GridColumn item) { base.InsertItem(index, item); item.View = view; view.SyncColumns(); }
        protected override void RemoveItem(int index) { this[index].View = null; base.RemoveItem(index); view.SyncColumns(); }
        protected override void ClearItems() { foreach (GridColumn c in this) c.View = null; base.ClearItems(); view.SyncColumns(); }
    }
}

namespace DevExpress.XtraGrid
{
    using DevExpress.XtraGrid.Columns;

    /// <summary>
    /// Group summaries are only stored here, since this stub does no grouping, unlike the
    /// DevExpress grid, which shows them in group rows.
    /// </summary>
    public class GridGroupSummaryItem
    {
        public string FieldName { get; set; } = "";
        public SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; } = "";
        public GridColumn ShowInGroupColumnFooter { get; set; }
    }

    public class GridGroupSummaryItemCollection : Collection<GridGroupSummaryItem> { }
}
