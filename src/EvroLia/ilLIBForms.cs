/*
 * Form helpers of ilLIB. Texts come from the resource table by category and name: the category is
 * the Name of the form or ilUserControl (the categories LocalizeFrm lists), the name is
 * "<control>.<property>" (e.g. "sbOK.Text", "bbiSave.Caption", "gcName.Caption", "MyFrm.Text").
 * Grid and tree layouts (column order, width, visibility) are kept in
 * AppDataFolder/Layouts/<form name>.<layout code>.xml.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using ILStandardLIB;

namespace EvroLia
{
    public static partial class ilLIB
    {
        #region texts

        /// <summary>The text of row (Categ = ctrl.Name, Name = name) in the current language, or null.</summary>
        public static string GetRsrcDataOnCtrl(Control ctrl, string name)
        {
            return ilStandardLIB.RsrcMngr.rsrcGetFromRow(string.Format("Categ = '{0}' AND Name = '{1}'", ctrl.Name.Replace("'", "''"), name.Replace("'", "''")));
        }

        /// <summary>Prepares every control under parent; the controls of a nested ilUserControl take their texts from its category.</summary>
        public static void PrepareControlsOfParent(Control ctrl, Control parent, bool editable)
        {
            foreach (Control c in parent.Controls)
            {
                PrepareControl(ctrl, c, editable);
                PrepareControlsOfParent(c is ilUserControl && c.Name != "" ? c : ctrl, c, editable);
            }
        }

        /// <summary>Sets the texts of c (and of its grid or tree columns) from the category of ctrl; a not editable editor becomes read-only.</summary>
        public static void PrepareControl(Control ctrl, Control c, bool editable)
        {
            string s;
            CheckEdit ce = c as CheckEdit;
            BaseEdit be = c as BaseEdit;
            GridView gv = c is GridControl ? (c as GridControl).MainView as GridView : null;
            TreeList tl = c as TreeList;
            if (ce != null)
            {
                if ((s = GetRsrcDataOnCtrl(ctrl, c.Name + ".Caption")) != null) ce.Properties.Caption = s;
            }
            else if (be == null)
            {
                if ((s = GetRsrcDataOnCtrl(ctrl, c.Name + ".Text")) != null) c.Text = s;
            }
            if (!editable && be != null) be.Properties.ReadOnly = true;

            if (gv != null)
                foreach (GridColumn col in gv.Columns)
                {
                    if ((s = GetRsrcDataOnCtrl(ctrl, col.Name + ".Caption")) != null) col.Caption = s;
                }
            else if (tl != null)
                foreach (TreeListColumn col in tl.Columns)
                {
                    if ((s = GetRsrcDataOnCtrl(ctrl, col.Name + ".Caption")) != null) col.Caption = s;
                }
        }

        #endregion

        #region editors and placement

        /// <summary>A mask for a number in the user's format: "NUM" with decimals (at most maxDecimals when given), else an integer.</summary>
        public static void SetNumRegEx(TextEdit te, string numType, string maxDecimals)
        {
            string dec = numType == "NUM" ? "(" + Regex.Escape(ilStandardLIB.DecPt4View.ToString()) + @"\d" + (string.IsNullOrEmpty(maxDecimals) ? "*" : "{0," + maxDecimals + "}") + ")?" : "";
            te.Properties.Mask.MaskType = MaskType.RegEx;
            te.Properties.Mask.EditMask = @"[-+]?\d*" + dec;
        }

        /// <summary>Puts the form at a placement WindowPlacement.GetPlacement gave; "" leaves it.</summary>
        public static void SetFormPlacement(Form frm, string placement)
        {
            if (!string.IsNullOrEmpty(placement)) WindowPlacement.SetPlacement(frm.Handle, placement);
        }

        #endregion

        #region layouts

        static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control cc in AllControls(c)) yield return cc;
            }
        }

        static string LayoutFile(Control frm, string layoutCode)
        {
            return Path.Combine(ilStandardLIB.AppDataFolder, "Layouts", frm.Name + "." + layoutCode + ".xml");
        }

        static XElement Col(string field, int index, int width, bool visible)
        {
            return new XElement("Col", new XAttribute("f", field), new XAttribute("i", index), new XAttribute("w", width), new XAttribute("v", visible));
        }

        /// <summary>The columns of a grid or tree, or null for another control.</summary>
        static XElement LayoutOf(Control ctrl)
        {
            XElement e = new XElement("Ctrl", new XAttribute("name", ctrl.Name));
            GridView gv = ctrl is GridControl ? (ctrl as GridControl).MainView as GridView : null;
            TreeList tl = ctrl as TreeList;
            if (gv != null)
                foreach (GridColumn c in gv.Columns) e.Add(Col(c.FieldName, c.VisibleIndex, c.Width, c.Visible));
            else if (tl != null)
                foreach (TreeListColumn c in tl.Columns) e.Add(Col(c.FieldName, c.VisibleIndex, c.Width, c.Visible));
            else return null;
            return e;
        }

        static void ApplyLayout(Control ctrl, XElement e)
        {
            GridView gv = ctrl is GridControl ? (ctrl as GridControl).MainView as GridView : null;
            TreeList tl = ctrl as TreeList;
            // Visible columns take their places in rising order, so the stored order comes back.
            foreach (XElement c in e.Elements("Col").OrderBy(x => (int)x.Attribute("i")))
            {
                string f = (string)c.Attribute("f");
                int i = (int)c.Attribute("i"), w = (int)c.Attribute("w");
                bool v = (bool)c.Attribute("v");
                if (gv != null)
                    foreach (GridColumn col in gv.Columns.Cast<GridColumn>().Where(x => x.FieldName == f))
                    {
                        col.Width = w;
                        col.Visible = v;
                        if (v) col.VisibleIndex = i;
                    }
                else if (tl != null)
                    foreach (TreeListColumn col in tl.Columns.Cast<TreeListColumn>().Where(x => x.FieldName == f))
                    {
                        col.Width = w;
                        col.Visible = v;
                        if (v) col.VisibleIndex = i;
                    }
            }
        }

        /// <summary>Stores the layout of frm's grids and trees (only ctrl's when given) under layoutCode.</summary>
        public static void SaveControlLayout(Control frm, string layoutCode, Control ctrl = null)
        {
            string fn = LayoutFile(frm, layoutCode);
            XElement root = File.Exists(fn) ? XElement.Load(fn) : new XElement("Layout");
            foreach (Control c in ctrl != null ? new[] { ctrl } : AllControls(frm))
            {
                XElement e = LayoutOf(c);
                if (e == null) continue;
                root.Elements("Ctrl").Where(x => (string)x.Attribute("name") == c.Name).Remove();
                root.Add(e);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(fn));
            root.Save(fn);
        }

        public static void RestoreControlLayout(Control frm, string layoutCode)
        {
            string fn = LayoutFile(frm, layoutCode);
            if (!File.Exists(fn)) return;
            List<Control> ctrls = AllControls(frm).ToList();
            foreach (XElement e in XElement.Load(fn).Elements("Ctrl"))
            {
                Control c = ctrls.FirstOrDefault(x => x.Name == (string)e.Attribute("name"));
                if (c != null) ApplyLayout(c, e);
            }
        }

        /// <summary>Gives ctrl the layout of the control of the same name on a fresh instance of its form.</summary>
        public static void ResetControlLayout(Control freshInstance, Control ctrl)
        {
            Control src = AllControls(freshInstance).FirstOrDefault(x => x.Name == ctrl.Name);
            XElement e = src == null ? null : LayoutOf(src);
            if (e != null) ApplyLayout(ctrl, e);
        }

        #endregion

        #region menus and export

        /// <summary>The control under parent whose code (a Guid Tag, else its Name) ends the clicked menu item's Tag.</summary>
        public static Control GetClickedControl(Control parent, object sender)
        {
            DXMenuItem item = sender as DXMenuItem;
            string tag = item == null || item.Tag == null ? "" : item.Tag.ToString();
            if (tag == "") return null;
            return AllControls(parent).FirstOrDefault(c =>
            {
                string code = IsGuid(c.Tag) ? c.Tag.ToString() : c.Name;
                return code != "" && tag.EndsWith(code);
            });
        }

        /// <summary>Writes the grids of container to spreadsheets: the first to fileName, the next to "name_2.xlsx" and so on.</summary>
        public static void ExportFormControls(string fileName, Control container, BarManager barManager)
        {
            List<GridView> views = AllControls(container).OfType<GridControl>().Select(g => g.MainView as GridView).Where(v => v != null).ToList();
            for (int i = 0; i < views.Count; i++)
                views[i].ExportToXlsx(i == 0 ? fileName : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), Path.GetFileNameWithoutExtension(fileName) + "_" + (i + 1) + Path.GetExtension(fileName)));
        }

        #endregion
    }
}
