// Stand-in for DevExpress.Utils (not served by any registry): only what this project calls, built on System.Windows.Forms.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum ToolTipType { Default, Standard, SuperTip, Flyout }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    // Appearance settings; a control that owns one applies them through Changed.
    public class AppearanceObject
    {
        Font font;
        Color backColor, foreColor;
        internal event EventHandler Changed;
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        public Font Font { get { return font; } set { font = value; Options.UseFont = true; OnChanged(); } }
        public Color BackColor { get { return backColor; } set { backColor = value; Options.UseBackColor = true; OnChanged(); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Options.UseForeColor = true; OnChanged(); } }
        public void SetFont(Font f) { Font = f; }
        void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
        internal void ApplyTo(Control c)
        {
            if (font != null && Options.UseFont) c.Font = font;
            if (!backColor.IsEmpty && Options.UseBackColor) c.BackColor = backColor;
            if (!foreColor.IsEmpty && Options.UseForeColor) c.ForeColor = foreColor;
        }
    }

    public class AppearanceDefault
    {
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
    }

    // Holds tool tip settings.
    public class ToolTipController : Component
    {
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
