// Stand-in for DevExpress XtraBars (not served by any registry): only what this project calls, built on System.Windows.Forms tool strips.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { Left, Top, Right, Bottom }
    public enum BarCanDockStyle { Bottom }
    public enum BarItemVisibility { Always, Never }
    public enum BarItemPaintStyle { CaptionInMenu }
    public enum BarLinkUserDefines { Width }
    public enum CheckBoxVisibility { AfterText }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
    }

    // Places its Bars as ToolStrips (the main menu as a MenuStrip, the status bar as a StatusStrip) in the
    // BarDockControls of its Form; without dock controls it makes them. Built again after each change of bars or links.
    public class BarManager : Component, ISupportInitialize
    {
        Control form;
        int initCount, updateCount;
        bool dirty, building;
        public BarManager() { Bars = new BarCollection(this); Items = new BarItems(this); }
        public BarManager(IContainer container) : this() { container.Add(this); }
        public BarCollection Bars { get; private set; }
        public BarItems Items { get; private set; }
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarManagerCategory> Categories { get; } = new List<BarManagerCategory>();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public Control Form { get { return form; } set { form = value; Changed(); } }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        public object Images { get; set; }
        public object LargeImages { get; set; }
        public ToolTipController ToolTipController { get; set; }
        /// <summary>
        /// The Allow options are only stored in this stub; in DevExpress they turn on the
        /// customization window, quick customization and the toolbars popup.
        /// </summary>
        public bool AllowCustomization { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount <= 0) { initCount = 0; Rebuild(); } }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; if (dirty) Rebuild(); } }
        public void ForceInitialize() { Rebuild(); }
        internal void Changed() { if (building) return; dirty = true; if (initCount == 0 && updateCount == 0) Rebuild(); }

        void Rebuild()
        {
            dirty = false;
            if (form == null) return;
            building = true;
            foreach (Bar b in Bars) b.ApplyPersistInfo();
            building = false;
            if (DockControls.Count == 0)
                foreach (DockStyle ds in new[] { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right })
                {
                    BarDockControl dc = new BarDockControl { Dock = ds, Manager = this, Size = Size.Empty };
                    DockControls.Add(dc);
                    form.Controls.Add(dc);
                    dc.SendToBack();
                }
            foreach (BarDockControl dc in DockControls)
            {
                foreach (Control old in dc.Controls.Cast<Control>().ToList()) { dc.Controls.Remove(old); old.Dispose(); }
                BarDockStyle bds = dc.Dock == DockStyle.Top ? BarDockStyle.Top : dc.Dock == DockStyle.Bottom ? BarDockStyle.Bottom : dc.Dock == DockStyle.Left ? BarDockStyle.Left : BarDockStyle.Right;
                bool vertical = bds == BarDockStyle.Left || bds == BarDockStyle.Right;
                int extent = 0;
                // Added from the last row to the first: the control added last docks first, at the outer edge.
                foreach (Bar b in Bars.Where(b => b.Visible && b.DockStyle == bds).OrderByDescending(b => b.DockRow).ThenByDescending(b => b.DockCol))
                {
                    ToolStrip ts = b == MainMenu ? new MenuStrip() : b == StatusBar ? new StatusStrip() : new ToolStrip();
                    ts.Name = b.BarName;
                    ts.Text = b.Text;
                    ts.GripStyle = ToolStripGripStyle.Hidden;
                    ts.Dock = vertical ? DockStyle.Left : DockStyle.Top;
                    if (vertical) ts.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                    ts.Items.AddRange(BarItem.CreateViews(b.ItemLinks, b == MainMenu));
                    dc.Controls.Add(ts);
                    extent += vertical ? ts.PreferredSize.Width : ts.PreferredSize.Height;
                }
                if (vertical) dc.Width = extent; else dc.Height = extent;
                dc.Visible = extent > 0;
            }
        }
    }

    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }
    }

    public class BarCollection : Collection<Bar>
    {
        readonly BarManager manager;
        internal BarCollection(BarManager manager) { this.manager = manager; }
        public Bar this[string name] { get { return this.FirstOrDefault(b => b.BarName == name); } }
        public void AddRange(Bar[] bars) { foreach (Bar b in bars) Add(b); }
        protected override void InsertItem(int index, Bar item) { base.InsertItem(index, item); item.Manager = manager; manager.Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); manager.Changed(); }
    }

    // The manager's items; removing an item also removes its links from bars, sub items and popup menus.
    public class BarItems : Collection<BarItem>
    {
        readonly BarManager manager;
        internal BarItems(BarManager manager) { this.manager = manager; }
        public new int Add(BarItem item) { base.Add(item); return Count - 1; }
        public void AddRange(BarItem[] items) { foreach (BarItem i in items) Add(i); }
        protected override void InsertItem(int index, BarItem item) { base.InsertItem(index, item); item.Manager = manager; }
        protected override void RemoveItem(int index)
        {
            BarItem item = this[index];
            base.RemoveItem(index);
            foreach (BarItemLink l in item.Links.ToList()) l.Remove();
            item.Manager = null;
        }
    }

    public class BarOptions
    {
        public bool AllowCollapse { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; } = true;
        public bool DrawSizeGrip { get; set; }
        public bool DrawBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
        public bool MultiLine { get; set; }
    }

    public class Bar
    {
        bool visible = true;
        BarDockStyle dockStyle = BarDockStyle.Top;
        public Bar() { ItemLinks = new BarItemLinkCollection(this); }
        public BarManager Manager { get; internal set; }
        public string BarName { get; set; } = "";
        public string Text { get; set; } = "";
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get { return dockStyle; } set { dockStyle = value; LinksChanged(); } }
        /// <summary>
        /// CanDockStyle is stored but never limits docking here, and the tool strips have hidden
        /// grips, so users cannot move bars; in DevExpress users can drag bars, and CanDockStyle
        /// limits where a bar may dock.
        /// </summary>
        public BarCanDockStyle CanDockStyle { get; set; }
        public bool Visible { get { return visible; } set { visible = value; LinksChanged(); } }
        /// <summary>
        /// OptionsBar values are stored but do not change the tool strips here, whereas DevExpress
        /// uses them for borders, size grips and whole-row or multi-line layout.
        /// </summary>
        public BarOptions OptionsBar { get; } = new BarOptions();
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public BarItemLinkCollection ItemLinks { get; private set; }
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        internal void LinksChanged() { if (Manager != null) Manager.Changed(); }
        internal void ApplyPersistInfo()
        {
            foreach (LinkPersistInfo pi in LinksPersistInfo)
            {
                BarItemLink l = ItemLinks.Add(pi.Item);
                l.BeginGroup = pi.BeginGroup;
                if (pi.Width > 0) l.Width = pi.Width;
            }
            LinksPersistInfo.Clear();
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        /// <summary>
        /// This stub keeps only item, beginGroup and width, and it ignores userDefine, caption,
        /// visible and mostRecentlyUsed; DevExpress applies those user settings to the link.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width)
            : this(item, beginGroup) { Width = width; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get; private set; }
        public int Width { get; private set; }
    }

    public class BarItemLink
    {
        bool beginGroup;
        internal BarItemLinkCollection Links;
        public BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get { return beginGroup; } set { beginGroup = value; Links.Changed(); } }
        public int Width { get; set; }
        internal void Remove() { Links.RemoveLink(this); }
    }

    // Links of a bar, sub item or popup menu; a change rebuilds what shows them.
    public class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        readonly List<BarItemLink> links = new List<BarItemLink>();
        readonly object owner;
        internal BarItemLinkCollection(object owner) { this.owner = owner; }
        internal BarItemLink Add(BarItem item)
        {
            BarItemLink l = new BarItemLink(item) { Links = this };
            links.Add(l);
            item.Links.Add(l);
            Changed();
            return l;
        }
        internal void RemoveLink(BarItemLink l) { links.Remove(l); l.Item.Links.Remove(l); Changed(); }
        internal void Clear() { foreach (BarItemLink l in links) l.Item.Links.Remove(l); links.Clear(); Changed(); }
        internal void Changed()
        {
            if (owner is Bar) ((Bar)owner).LinksChanged();
            else if (owner is BarSubItem) ((BarSubItem)owner).LinksChanged();
        }
        public IEnumerator<BarItemLink> GetEnumerator() { return links.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return links.GetEnumerator(); }
    }

    public class BarManagerCategory
    {
        public BarManagerCategory(string name, Guid guid) { Name = name; Guid = guid; }
        public string Name { get; set; }
        public Guid Guid { get; set; }
    }

    // An item shows as one ToolStripItem per link on view; its settings are copied to every view when they change.
    public class BarItem : Component
    {
        string caption = "", hint = "";
        bool enabled = true;
        BarItemVisibility visibility;
        int imageIndex = -1;
        protected readonly List<ToolStripItem> Views = new List<ToolStripItem>();
        readonly Dictionary<ToolStripItem, ToolStripSeparator> separators = new Dictionary<ToolStripItem, ToolStripSeparator>();
        public BarItem() { ItemAppearance.Changed += (s, e) => UpdateViews(); }
        public BarManager Manager { get; internal set; }
        internal List<BarItemLink> Links { get; } = new List<BarItemLink>();
        public string Name { get; set; } = "";
        public int Id { get; set; }
        public object Tag { get; set; }
        public string Description { get; set; } = "";
        public string Caption { get { return caption; } set { caption = value ?? ""; UpdateViews(); } }
        public string Hint { get { return hint; } set { hint = value ?? ""; UpdateViews(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; UpdateViews(); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; UpdateViews(); } }
        public BarItemPaintStyle PaintStyle { get; set; }
        public Guid CategoryGuid { get; set; }
        public BarManagerCategory Category { get { return Manager == null ? null : Manager.Categories.FirstOrDefault(c => c.Guid == CategoryGuid); } }
        public string ShortcutKeyDisplayString { get; set; } = "";
        public AppearanceObject ItemAppearance { get; } = new AppearanceObject();
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; UpdateViews(); } }
        public int ImageIndexDisabled { get; set; } = -1;
        public int LargeImageIndex { get; set; } = -1;
        public int LargeImageIndexDisabled { get; set; } = -1;
        public event ItemClickEventHandler ItemClick;
        public void PerformClick() { OnClick(); }
        protected virtual void OnClick() { if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this)); }

        internal static ToolStripItem[] CreateViews(IEnumerable<BarItemLink> links, bool inMenu)
        {
            List<ToolStripItem> l = new List<ToolStripItem>();
            foreach (BarItemLink link in links)
            {
                BarItem item = link.Item;
                ToolStripItem v = item.CreateView(link, inMenu);
                if (link.BeginGroup && l.Count > 0) { ToolStripSeparator sep = new ToolStripSeparator(); l.Add(sep); item.separators[v] = sep; }
                item.Views.Add(v);
                v.Disposed += (s, e) => { item.Views.Remove(v); item.separators.Remove(v); };
                item.ApplyTo(v);
                l.Add(v);
            }
            return l.ToArray();
        }
        protected virtual ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            ToolStripItem v = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            v.Click += (s, e) => Raise(v);
            return v;
        }
        // A click from the UI is raised once the menu has closed, as the bars do.
        protected void Raise(ToolStripItem v)
        {
            Control host = v.Owner ?? (Manager != null ? Manager.Form : null);
            while (host is ToolStripDropDown && ((ToolStripDropDown)host).OwnerItem != null && ((ToolStripDropDown)host).OwnerItem.Owner != null) host = ((ToolStripDropDown)host).OwnerItem.Owner;
            if (host != null && host.IsHandleCreated) host.BeginInvoke(new MethodInvoker(OnClick));
            else OnClick();
        }
        protected void UpdateViews() { foreach (ToolStripItem v in Views.ToList()) ApplyTo(v); }
        protected virtual void ApplyTo(ToolStripItem v)
        {
            v.Text = caption;
            v.Name = Name;
            v.Tag = this;
            v.ToolTipText = hint;
            v.Enabled = enabled;
            v.Available = visibility != BarItemVisibility.Never;
            ToolStripSeparator sep;
            if (separators.TryGetValue(v, out sep)) sep.Available = v.Available;
            // Only the Font of ItemAppearance reaches the views in this stub; DevExpress also
            // applies the appearance's colours.
            if (ItemAppearance.Font != null) v.Font = ItemAppearance.Font;
            // Only an ImageList in Images gives item images here, while DevExpress also accepts
            // its own image collections.
            ImageList il = Manager == null ? null : Manager.Images as ImageList;
            if (il != null && imageIndex >= 0 && imageIndex < il.Images.Count) v.Image = il.Images[imageIndex];
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        bool isChecked;
        public CheckBoxVisibility CheckBoxVisibility { get; set; }
        public event ItemClickEventHandler CheckedChanged;
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                UpdateViews();
                if (CheckedChanged != null) CheckedChanged(this, new ItemClickEventArgs(this));
            }
        }
        protected override void OnClick() { Checked = !Checked; base.OnClick(); }
        protected override void ApplyTo(ToolStripItem v)
        {
            base.ApplyTo(v);
            if (v is ToolStripButton) ((ToolStripButton)v).Checked = isChecked;
            if (v is ToolStripMenuItem) ((ToolStripMenuItem)v).Checked = isChecked;
        }
    }

    public class BarStaticItem : BarItem
    {
        protected override ToolStripItem CreateView(BarItemLink link, bool inMenu) { return new ToolStripLabel(); }
    }

    // Shows an editor made from Edit; the item's EditValue follows the editor.
    public class BarEditItem : BarItem
    {
        object editValue;
        bool syncing;
        public RepositoryItem Edit { get; set; }
        public int Width { get; set; } = 100;
        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                syncing = true;
                foreach (ToolStripControlHost h in Views.OfType<ToolStripControlHost>()) ((BaseEdit)h.Control).EditValue = value;
                syncing = false;
            }
        }
        protected override ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            if (Edit == null) return new ToolStripLabel();
            BaseEdit ed = (BaseEdit)Edit.CreateEditor();
            ed.Width = link.Width > 0 ? link.Width : Width;
            ed.EditValue = editValue;
            ed.EditValueChanged += (s, e) => { if (!syncing) EditValue = ed.EditValue; };
            return new ToolStripControlHost(ed) { AutoSize = false, Width = ed.Width, Height = ed.Height };
        }
        protected override void ApplyTo(ToolStripItem v)
        {
            string t = v.Text;
            base.ApplyTo(v);
            if (v is ToolStripControlHost) v.Text = t;
        }
    }

    // A drop-down (in a tool bar) or a sub menu (in a menu) holding its item links.
    public class BarSubItem : BarItem
    {
        public BarSubItem() { ItemLinks = new BarItemLinkCollection(this); }
        public BarItemLinkCollection ItemLinks { get; private set; }
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void ClearLinks() { ItemLinks.Clear(); }
        internal void LinksChanged()
        {
            foreach (ToolStripDropDownItem v in Views.OfType<ToolStripDropDownItem>().ToList()) Fill(v);
        }
        void Fill(ToolStripDropDownItem v)
        {
            List<ToolStripItem> old = v.DropDownItems.Cast<ToolStripItem>().ToList();
            v.DropDownItems.Clear();
            foreach (ToolStripItem o in old) o.Dispose();
            v.DropDownItems.AddRange(CreateViews(ItemLinks, true));
        }
        protected override ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem v = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            Fill(v);
            return v;
        }
    }

    public class PopupMenu : Component
    {
        public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); }
        public BarManager Manager { get; set; }
        public BarItemLinkCollection ItemLinks { get; private set; }
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonForm : XtraForm
    {
        public RibbonControl Ribbon { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
    }

    // Holds the ribbon's items; it shows as a strip at the top of the form.
    public class RibbonControl : Panel, ISupportInitialize
    {
        public RibbonControl()
        {
            Dock = DockStyle.Top;
            // This manager never gets a Form, so its Rebuild returns at once and the ribbon's
            // items never show; a DevExpress ribbon shows its items in its own pages and groups.
            Manager = new BarManager();
            ExpandCollapseItem = new BarButtonItem();
            SearchEditItem = new BarEditItem();
        }
        public BarManager Manager { get; private set; }
        public BarItems Items { get { return Manager.Items; } }
        public BarButtonItem ExpandCollapseItem { get; private set; }
        public BarEditItem SearchEditItem { get; private set; }
        public int MaxItemId { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, while a DevExpress ribbon holds back its
        /// layout until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RibbonStatusBar : Panel
    {
        public RibbonStatusBar() { Dock = DockStyle.Bottom; }
        public RibbonControl Ribbon { get; set; }
    }
}
