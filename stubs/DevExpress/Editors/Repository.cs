// Stand-in for DevExpress XtraEditors repository items (not served by any registry): only what this project calls, built on System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    // Settings of an editor. A grid column, vertical grid row or bar edit item holds one and makes a fresh editor from it
    // with CreateEditor (the editor gets a copy, so changes to the editor's Properties stay with it).
    public class RepositoryItem : Component, ISupportInitialize
    {
        internal BaseEdit OwnerEdit;
        bool readOnly;
        public string Name { get; set; }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; Changed(); } }
        /// <summary>
        /// Stored only: editors keep the height they were given, while DevExpress fits the height
        /// to the font when this is true.
        /// </summary>
        public bool AutoHeight { get; set; } = true;
        public object Tag { get; set; }
        public FormatInfo DisplayFormat { get; private set; } = new FormatInfo();
        public FormatInfo EditFormat { get; private set; } = new FormatInfo();
        public AppearanceObject Appearance { get; private set; } = new AppearanceObject();
        /// <summary>
        /// Stored only; the editors here ignore it, while DevExpress uses it to decide whether a
        /// key press can clear the value to null.
        /// </summary>
        public DefaultBoolean AllowNullInput { get; set; }
        public event CustomDisplayTextEventHandler CustomDisplayText;
        public event EventHandler Click;
        public void BeginInit() { }
        public void EndInit() { Changed(); }
        protected void Changed() { if (OwnerEdit != null) OwnerEdit.ApplyProperties(); }
        protected virtual BaseEdit NewEditor() { return new TextEdit(); }
        public virtual Control CreateEditor()
        {
            BaseEdit e = NewEditor();
            e.SetProperties(Clone());
            return e;
        }
        public virtual RepositoryItem Clone()
        {
            RepositoryItem c = (RepositoryItem)MemberwiseClone();
            c.OwnerEdit = null;
            c.Site = null;
            return c;
        }
        protected virtual string FormatValue(object value)
        {
            return DisplayFormat.Format(value);
        }
        public virtual string GetDisplayText(object value)
        {
            string s = FormatValue(value);
            if (CustomDisplayText == null) return s;
            CustomDisplayTextEventArgs a = new CustomDisplayTextEventArgs(value, s);
            CustomDisplayText(this, a);
            return a.DisplayText;
        }
        internal void RaiseClick(object sender, EventArgs e) { if (Click != null) Click(sender, e); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        char passwordChar;
        int maxLength;
        public MaskProperties Mask { get; private set; } = new MaskProperties();
        public char PasswordChar { get { return passwordChar; } set { passwordChar = value; Changed(); } }
        public int MaxLength { get { return maxLength; } set { maxLength = value; Changed(); } }
        public override RepositoryItem Clone()
        {
            RepositoryItemTextEdit c = (RepositoryItemTextEdit)base.Clone();
            c.Mask = Mask.Clone();
            return c;
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles textEditStyle;
        public EditorButtonCollection Buttons { get; private set; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; Changed(); } }
        protected override BaseEdit NewEditor() { return new ButtonEdit(); }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        bool sorted;
        public RepositoryItemComboBox() { Items = new ComboBoxItemCollection(this); }
        public ComboBoxItemCollection Items { get; private set; }
        public int DropDownRows { get; set; } = 7;
        public bool Sorted { get { return sorted; } set { sorted = value; if (value) Items.Sort(); Changed(); } }
        internal void ItemsChanged() { Changed(); }
        protected override BaseEdit NewEditor() { return new ComboBoxEdit(); }
        public override RepositoryItem Clone()
        {
            RepositoryItemComboBox c = (RepositoryItemComboBox)base.Clone();
            c.Items = new ComboBoxItemCollection(c);
            foreach (object o in Items) c.Items.Add(o);
            return c;
        }
    }

    public class ComboBoxItemCollection : Collection<object>
    {
        readonly RepositoryItemComboBox owner;
        bool sorting;
        public ComboBoxItemCollection(RepositoryItemComboBox owner) { this.owner = owner; }
        public void AddRange(object[] items) { foreach (object o in items) Add(o); }
        internal void Sort()
        {
            List<object> l = this.OrderBy(o => Convert.ToString(o), StringComparer.CurrentCulture).ToList();
            sorting = true;
            Clear();
            foreach (object o in l) Add(o);
            sorting = false;
        }
        protected override void InsertItem(int index, object item)
        {
            if (owner.Sorted && !sorting) { index = 0; while (index < Count && string.Compare(Convert.ToString(this[index]), Convert.ToString(item), StringComparison.CurrentCulture) <= 0) index++; }
            base.InsertItem(index, item);
            if (!sorting) owner.ItemsChanged();
        }
        protected override void RemoveItem(int index) { base.RemoveItem(index); owner.ItemsChanged(); }
        protected override void ClearItems() { base.ClearItems(); if (!sorting) owner.ItemsChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); owner.ItemsChanged(); }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        object dataSource;
        public object DataSource { get { return dataSource; } set { dataSource = value; Changed(); } }
        public string ValueMember { get; set; } = "";
        public string DisplayMember { get; set; } = "";
        public LookUpColumnInfoCollection Columns { get; private set; } = new LookUpColumnInfoCollection();
        protected override BaseEdit NewEditor() { return new LookUpEdit(); }
        internal DataTable Table
        {
            get { return dataSource is DataView ? ((DataView)dataSource).Table : dataSource as DataTable; }
        }
        internal IEnumerable<DataRow> Rows
        {
            get
            {
                if (dataSource is DataView) return ((DataView)dataSource).Cast<DataRowView>().Select(v => v.Row);
                if (dataSource is DataTable) return ((DataTable)dataSource).Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted);
                return Enumerable.Empty<DataRow>();
            }
        }
        public void PopulateColumns()
        {
            Columns.Clear();
            if (Table != null) foreach (DataColumn c in Table.Columns) Columns.Add(new LookUpColumnInfo(c.ColumnName));
        }
        public DataRow GetRowByKeyValue(object value)
        {
            if (value == null || value is DBNull || Table == null || !Table.Columns.Contains(ValueMember)) return null;
            return Rows.FirstOrDefault(r => KeyMatches(r[ValueMember], value));
        }
        // A key matches as the same value or as the same text (an int key finds a row by "3").
        internal static bool KeyMatches(object key, object value)
        {
            return object.Equals(key, value) || Convert.ToString(key) == Convert.ToString(value);
        }
        // The row's display member, else its value member.
        internal string RowText(DataRow r)
        {
            return Table.Columns.Contains(DisplayMember) ? Convert.ToString(r[DisplayMember]) : Convert.ToString(r[ValueMember]);
        }
        protected override string FormatValue(object value)
        {
            DataRow r = GetRowByKeyValue(value);
            return r == null ? "" : RowText(r);
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = "";
        public string Caption { get { return caption; } set { caption = value; Changed(); } }
        public bool AutoWidth { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public event EventHandler CheckedChanged;
        protected override BaseEdit NewEditor() { return new CheckEdit(); }
        internal void RaiseCheckedChanged(object sender) { if (CheckedChanged != null) CheckedChanged(sender, EventArgs.Empty); }
        protected override string FormatValue(object value) { return object.Equals(value, ValueChecked) ? "☑" : "☐"; }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemDateEdit() { DisplayFormat.FormatType = FormatType.DateTime; DisplayFormat.FormatString = "d"; }
        protected override BaseEdit NewEditor() { return new DateEdit(); }
    }

    public class RepositoryItemMemoExEdit : RepositoryItemButtonEdit
    {
        /// <summary>
        /// Makes a plain multi-line text box, not the drop-down memo popup of a DevExpress
        /// MemoExEdit.
        /// </summary>
        protected override BaseEdit NewEditor() { return new MemoEdit(); }
    }

    /// <summary>
    /// No editor of its own: CreateEditor gives an ordinary ButtonEdit, not a breadcrumb path
    /// editor as in DevExpress.
    /// </summary>
    public class RepositoryItemBreadCrumbEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public ContentAlignment PictureAlignment { get; set; }
        public PictureSizeMode SizeMode { get; set; }
        protected override BaseEdit NewEditor() { return new PictureEdit(); }
        protected override string FormatValue(object value) { return ""; }
    }

    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem i in items) Add(i); }
    }
}
