// Stand-in for DevExpress XtraGrid GridControl (not served by any registry): only what this project calls, built on System.Windows.Forms.DataGridView.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    // Shows its DataSource (with DataMember, e.g. a relation of a master table) through MainView in a DataGridView.
    public class GridControl : Control, ISupportInitialize
    {
        internal readonly DataGridView Dgv = new DataGridView();
        internal readonly Panel Footer = new Panel { Dock = DockStyle.Bottom, Height = 22, Visible = false };
        internal CurrencyManager CM;
        object dataSource;
        string dataMember = "";
        BaseView mainView;
        bool useNavigator;
        int updating;

        public GridControl()
        {
            Dgv.Dock = DockStyle.Fill;
            Dgv.AutoGenerateColumns = false;
            Dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Dgv.MultiSelect = false;
            Dgv.AllowUserToAddRows = false;
            Dgv.AllowUserToDeleteRows = false;
            Dgv.RowHeadersWidth = 24;
            Dgv.DoubleClick += (s, e) => OnDoubleClick(e);
            EmbeddedNavigator = new GridEmbeddedNavigator(this);
            Controls.Add(Dgv);
            Controls.Add(Footer);
            Controls.Add(EmbeddedNavigator.Strip);
        }

        internal bool Updating { get { return updating > 0; } }
        public BaseViewCollection ViewCollection { get; } = new BaseViewCollection();
        public BaseViewCollection Views { get { return ViewCollection; } }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public object MenuManager { get; set; }
        public GridEmbeddedNavigator EmbeddedNavigator { get; private set; }
        public bool UseEmbeddedNavigator { get { return useNavigator; } set { useNavigator = value; EmbeddedNavigator.Strip.Visible = value; } }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value == null) return;
                if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                value.GridControl = this;
                Bind();
            }
        }

        public object DataSource { get { return dataSource; } set { dataSource = value; Bind(); } }
        public string DataMember { get { return dataMember; } set { dataMember = value ?? ""; Bind(); } }

        public void BeginUpdate() { updating++; }
        public void EndUpdate() { if (--updating <= 0) { updating = 0; Bind(); } }
        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            base.OnBindingContextChanged(e);
            if (dataSource != null && CM != null && BindingContext != null && BindingContext[dataSource, dataMember] != CM) Bind();
        }

        internal void Bind()
        {
            if (CM != null) CM.ListChanged -= ListChanged;
            CM = null;
            if (dataSource != null)
            {
                if (BindingContext == null) BindingContext = new BindingContext();
                CM = (CurrencyManager)BindingContext[dataSource, dataMember];
                CM.ListChanged += ListChanged;
            }
            ColumnView v = mainView as ColumnView;
            // Within BeginUpdate the view still gets its columns, so callers can set them up before EndUpdate.
            if (updating > 0) { if (v != null && CM != null) v.OnBind(); return; }
            Dgv.DataSource = null;
            Dgv.DataMember = dataMember;
            if (v != null) v.OnBind();
            Dgv.DataSource = dataSource;
        }

        void ListChanged(object sender, ListChangedEventArgs e) { Footer.Invalidate(); }
    }

    public class BaseViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views) { foreach (BaseView v in views) if (!Contains(v)) Add(v); }
    }

    public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);

    /// <summary>
    /// Empty here, unlike DevExpress, whose arguments carry the Button clicked and a Handled flag;
    /// so a handler cannot tell the buttons apart or stop the built-in action that runs after it.
    /// </summary>
    public class NavigatorButtonClickEventArgs : EventArgs
    {
    }

    public class NavigatorButton
    {
        internal readonly ToolStripButton Item;
        internal NavigatorButton(string text, string hint) { Item = new ToolStripButton(text) { ToolTipText = hint }; }
        public bool Visible { get { return Item.Available; } set { Item.Available = value; } }
    }

    /// <summary>
    /// Only six buttons exist here, with First, Prev, Next and Last internal; DevExpress also
    /// offers page, edit, end-edit and cancel-edit buttons, all public.
    /// </summary>
    public class NavigatorButtons
    {
        internal NavigatorButton First { get; } = new NavigatorButton("|<", "First");
        internal NavigatorButton Prev { get; } = new NavigatorButton("<", "Previous");
        internal NavigatorButton Next { get; } = new NavigatorButton(">", "Next");
        internal NavigatorButton Last { get; } = new NavigatorButton(">|", "Last");
        public NavigatorButton Append { get; } = new NavigatorButton("+", "Append");
        public NavigatorButton Remove { get; } = new NavigatorButton("-", "Delete");
    }

    // The navigator strip under the grid: moves the focused row, appends and deletes rows of the main view.
    public class GridEmbeddedNavigator
    {
        internal readonly ToolStrip Strip = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden, Visible = false };
        readonly GridControl grid;
        public NavigatorButtons Buttons { get; } = new NavigatorButtons();
        public event NavigatorButtonClickEventHandler ButtonClick;

        internal GridEmbeddedNavigator(GridControl grid)
        {
            this.grid = grid;
            Add(Buttons.First, v => v.FocusedRowHandle = 0);
            Add(Buttons.Prev, v => v.FocusedRowHandle = v.FocusedRowHandle - 1);
            Add(Buttons.Next, v => v.FocusedRowHandle = v.FocusedRowHandle + 1);
            Add(Buttons.Last, v => v.FocusedRowHandle = v.DataRowCount - 1);
            Add(Buttons.Append, v => v.AddNewRow());
            Add(Buttons.Remove, v => v.DeleteRow(v.FocusedRowHandle));
        }

        void Add(NavigatorButton b, Action<ColumnView> action)
        {
            Strip.Items.Add(b.Item);
            b.Item.Click += (s, e) =>
            {
                if (ButtonClick != null) ButtonClick(this, new NavigatorButtonClickEventArgs());
                ColumnView v = grid.MainView as ColumnView;
                if (v != null) action(v);
            };
        }
    }
}
