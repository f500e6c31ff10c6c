// Stand-in for DevExpress XtraTreeList (not served by any registry): only what this project calls, built on System.Windows.Forms.TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        internal object Item;
        internal TreeListNode(TreeList tree, TreeListNode parent, object item)
        {
            TreeList = tree; ParentNode = parent; Item = item;
            Nodes = new TreeListNodes();
        }
        internal TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        // column: a TreeListColumn or a field name.
        public object GetValue(object column)
        {
            string field = column is TreeListColumn ? ((TreeListColumn)column).FieldName : Convert.ToString(column);
            return TreeList.Value(Item, field);
        }
    }

    public class TreeListNodes : Collection<TreeListNode> { }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        internal TreeList Tree;
        string fieldName = "", caption;
        int visibleIndex = -1;
        void Changed() { if (Tree != null) Tree.Rebuild(); }
        public string Name { get; set; } = "";
        public string FieldName { get { return fieldName; } set { fieldName = value ?? ""; Changed(); } }
        public string Caption { get { return caption ?? fieldName; } set { caption = value; Changed(); } }
        /// <summary>
        /// Width is stored but has no effect in this stub, unlike DevExpress, where it sets the
        /// column's width on screen.
        /// </summary>
        public int Width { get; set; } = 75;
        public int VisibleIndex { get { return visibleIndex; } set { visibleIndex = value < 0 ? -1 : value; Changed(); } }
        public bool Visible { get { return visibleIndex >= 0; } set { if (value != Visible) VisibleIndex = value ? (Tree == null ? 0 : Tree.Columns.Count(c => c.Visible)) : -1; } }
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        readonly TreeList tree;
        internal TreeListColumnCollection(TreeList tree) { this.tree = tree; }
        protected override void InsertItem(int index, TreeListColumn item) { base.InsertItem(index, item); item.Tree = tree; tree.Rebuild(); }
        protected override void RemoveItem(int index) { this[index].Tree = null; base.RemoveItem(index); tree.Rebuild(); }
        protected override void ClearItems() { foreach (TreeListColumn c in this) c.Tree = null; base.ClearItems(); tree.Rebuild(); }
    }
}

namespace DevExpress.XtraTreeList.Menu
{
    public enum TreeListMenuType { Default, Column }

    public class TreeListMenu : DXPopupMenu
    {
        public TreeListMenu(TreeListMenuType menuType) { MenuType = menuType; }
        public TreeListMenuType MenuType { get; private set; }
    }
}

namespace DevExpress.XtraTreeList
{
    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(TreeListMenu menu) { Menu = menu; }
        public TreeListMenu Menu { get; private set; }
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class TreeListNodesIterator
    {
        readonly TreeList tree;
        internal TreeListNodesIterator(TreeList tree) { this.tree = tree; }
        // Runs the operation on every node, each parent before its children.
        public void DoOperation(TreeListOperation operation) { Walk(tree.Nodes, operation); }
        static void Walk(TreeListNodes nodes, TreeListOperation op)
        {
            foreach (TreeListNode n in nodes.ToList()) { op.Execute(n); Walk(n.Nodes, op); }
        }
    }

    // Shows a key/parent table as a tree; the header line names the shown columns, each node shows their values.
    public class TreeList : Control, ISupportInitialize
    {
        readonly TreeView tv = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        readonly Label header = new Label { Dock = DockStyle.Top, Height = 20, BorderStyle = BorderStyle.FixedSingle, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        CurrencyManager cm;
        object dataSource;
        string keyField = "", parentField = "";
        int updating;

        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Nodes = new TreeListNodes();
            NodesIterator = new TreeListNodesIterator(this);
            Controls.Add(tv);
            Controls.Add(header);
            header.MouseUp += (s, e) => ShowMenu(TreeListMenuType.Column, header, e);
            tv.MouseUp += (s, e) =>
            {
                TreeNode n = tv.GetNodeAt(e.Location);
                if (e.Button == MouseButtons.Right && n != null) tv.SelectedNode = n;
                ShowMenu(TreeListMenuType.Default, tv, e);
            };
        }

        public TreeListColumnCollection Columns { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeListNodesIterator NodesIterator { get; private set; }
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        public string KeyFieldName { get { return keyField; } set { keyField = value ?? ""; Rebuild(); } }
        public string ParentFieldName { get { return parentField; } set { parentField = value ?? ""; Rebuild(); } }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (cm != null) cm.ListChanged -= ListChanged;
                dataSource = value;
                cm = null;
                if (value != null)
                {
                    if (BindingContext == null) BindingContext = new BindingContext();
                    cm = (CurrencyManager)BindingContext[value];
                    cm.ListChanged += ListChanged;
                    if (Columns.Count == 0)
                    {
                        updating++;
                        int i = 0;
                        foreach (PropertyDescriptor p in cm.GetItemProperties())
                            if (!typeof(IList).IsAssignableFrom(p.PropertyType) && p.Name != keyField && p.Name != parentField)
                                Columns.Add(new TreeListColumn { FieldName = p.Name, Name = "col" + p.Name, VisibleIndex = i++ });
                        updating--;
                    }
                }
                Rebuild();
            }
        }

        /// <summary>
        /// FocusedNode can only be read in this stub, unlike DevExpress, where it can also be set
        /// to move the focus to a node.
        /// </summary>
        public TreeListNode FocusedNode
        {
            get { return tv.SelectedNode == null ? null : tv.SelectedNode.Tag as TreeListNode; }
        }

        public void BeginInit() { updating++; }
        public void EndInit() { updating--; Rebuild(); }

        void ListChanged(object sender, ListChangedEventArgs e) { Rebuild(); }

        internal object Value(object item, string field)
        {
            PropertyDescriptor p = cm == null || item == null ? null : cm.GetItemProperties().Find(field, true);
            return p == null ? null : p.GetValue(item);
        }

        void ShowMenu(TreeListMenuType type, Control c, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            PopupMenuShowingEventArgs a = new PopupMenuShowingEventArgs(new TreeListMenu(type));
            if (PopupMenuShowing != null) PopupMenuShowing(this, a);
            a.Menu.ShowPopup(c, e.Location);
        }

        // Builds the nodes from the source: a row whose parent value matches no key is a root.
        internal void Rebuild()
        {
            if (updating > 0) return;
            object focused = FocusedNode == null ? null : FocusedNode.Item;
            Nodes.Clear();
            List<TreeListColumn> cols = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            header.Text = string.Join(" | ", cols.Select(c => c.Caption));
            tv.BeginUpdate();
            tv.Nodes.Clear();
            if (cm != null)
            {
                List<object> items = cm.List.Cast<object>().ToList();
                Dictionary<string, List<object>> children = new Dictionary<string, List<object>>();
                HashSet<string> keys = new HashSet<string>(items.Select(i => Convert.ToString(Value(i, keyField))));
                List<object> roots = new List<object>();
                foreach (object i in items)
                {
                    string p = Convert.ToString(Value(i, parentField));
                    if (parentField == "" || p == "" || !keys.Contains(p) || p == Convert.ToString(Value(i, keyField))) roots.Add(i);
                    else { if (!children.ContainsKey(p)) children[p] = new List<object>(); children[p].Add(i); }
                }
                Add(roots, null, Nodes, tv.Nodes, children, cols, focused);
            }
            tv.EndUpdate();
        }

        void Add(List<object> items, TreeListNode parent, TreeListNodes nodes, TreeNodeCollection views, Dictionary<string, List<object>> children, List<TreeListColumn> cols, object focused)
        {
            foreach (object i in items)
            {
                TreeListNode n = new TreeListNode(this, parent, i);
                // Each node is a single TreeView line with the shown columns' values joined by " |
                // ", unlike DevExpress, which draws each column's value in its own cell under a
                // column header.
                TreeNode view = new TreeNode(string.Join(" | ", cols.Select(c => Convert.ToString(Value(i, c.FieldName))))) { Tag = n };
                nodes.Add(n);
                views.Add(view);
                if (i == focused) tv.SelectedNode = view;
                List<object> sub;
                if (children.TryGetValue(Convert.ToString(Value(i, keyField)), out sub)) Add(sub, n, n.Nodes, view.Nodes, children, cols, focused);
            }
        }
    }
}
