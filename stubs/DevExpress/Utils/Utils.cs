// Stand-in for DevExpress.Utils (not served by any registry): only what this project calls, built on System.Windows.Forms.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum FormatType { Numeric, DateTime }
    public enum HorzAlignment { Default, Near, Center }
    public enum ToolTipType { Standard }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        internal string Format(object value)
        {
            if (value == null || value is DBNull) return "";
            if (FormatString != "" && value is IFormattable) return ((IFormattable)value).ToString(FormatString, null);
            return value.ToString();
        }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    // Appearance settings; a control that owns one applies them through Changed.
    public class AppearanceObject
    {
        Font font;
        Color backColor;
        internal event EventHandler Changed;
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        public Font Font { get { return font; } set { font = value; Options.UseFont = true; OnChanged(); } }
        public Color BackColor { get { return backColor; } set { backColor = value; OnChanged(); } }
        public void SetFont(Font f) { Font = f; }
        void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
        internal void ApplyTo(Control c)
        {
            if (font != null && Options.UseFont) c.Font = font;
            if (!backColor.IsEmpty) c.BackColor = backColor;
        }
    }

    public class AppearanceDefault
    {
        public Color BackColor { get; set; }
    }

    // Holds tool tip settings.
    public class ToolTipController : Component
    {
        /// <summary>
        /// This controller only holds its settings and shows no tool tips, unlike DevExpress, where
        /// it shows tool tips for the controls that use it.
        /// </summary>
        public ToolTipController() { }
        public ToolTipController(IContainer container) { container.Add(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public ToolTipType ToolTipType { get; set; }
    }
}

namespace DevExpress.Utils.Menu
{
    // A menu entry; grids and trees show their DXPopupMenu's items in a ContextMenuStrip (see CreateToolStripItem).
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption, EventHandler click) { Caption = caption; if (click != null) Click += click; }
        public string Caption { get; set; } = "";
        public object Tag { get; set; }
        public bool BeginGroup { get; set; }
        public event EventHandler Click;
        public void PerformClick() { if (Click != null) Click(this, EventArgs.Empty); }
        public virtual ToolStripItem CreateToolStripItem()
        {
            ToolStripMenuItem mi = new ToolStripMenuItem(Caption) { Tag = this };
            mi.Click += (s, e) => PerformClick();
            return mi;
        }
    }

    public class DXMenuItemCollection : Collection<DXMenuItem> { }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
        public override ToolStripItem CreateToolStripItem()
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)base.CreateToolStripItem();
            mi.DropDownItems.AddRange(CreateToolStripItems());
            return mi;
        }
        // The items as WinForms menu items, with a separator before each BeginGroup item (not at the top).
        public ToolStripItem[] CreateToolStripItems()
        {
            var l = new System.Collections.Generic.List<ToolStripItem>();
            foreach (DXMenuItem i in Items)
            {
                if (i.BeginGroup && l.Count > 0) l.Add(new ToolStripSeparator());
                l.Add(i.CreateToolStripItem());
            }
            return l.ToArray();
        }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        // Shows the items at pos (client coordinates of control).
        public void ShowPopup(Control control, Point pos)
        {
            if (Items.Count == 0) return;
            ContextMenuStrip cms = new ContextMenuStrip();
            cms.Items.AddRange(CreateToolStripItems());
            cms.Closed += (s, e) => control.BeginInvoke(new MethodInvoker(cms.Dispose));
            cms.Show(control, pos);
        }
    }
}
