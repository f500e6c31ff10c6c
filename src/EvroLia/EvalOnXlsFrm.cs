/*
 * Shows a modal dialog where the user builds a spreadsheet-style formula from menus of columns,
 * functions, operators and recently used formulae, then checks it and returns it in stored form.
 * GetXlsFormula keeps one static dialog instance and rebuilds the column menu when new columns
 * arrive. The Shown handler rebuilds the recent menu from application settings each time the
 * dialog opens. Each dynamic menu item carries a Tag prefix that names its group, so
 * RemoveBarItems can drop one group before rebuilding it. OK closes the dialog only when IsValid
 * accepts the text converted by UI2Stored, and the accepted formula then goes to the front of the
 * saved recent list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;

using FlexCel.Core;
using FlexCel.XlsAdapter;

using static EvroLia.ilAppSettings;
using EvaluateOnXls;

namespace EvroLia
{
    public class EvalOnXlsFrm : ilFormDialog
    {
        /// <summary>
        /// One dialog shared by all GetXlsFormula calls; it is created on the first call and never
        /// reset here.
        /// </summary>
        private static EvalOnXlsFrm m_EvalOnXlsFrm = null;

        /// <summary>
        /// Delimiter between the entries of AppSettings.RecentXlsFormulae, whose entries are
        /// formulae in stored form.
        /// </summary>
        private const string RecentFormulaeSeparator = "$$$";
        private string m_LayoutCode;
        /// <summary>
        /// Recent entries in stored form, filled by BuildRecent with empty entries dropped;
        /// SetButtons reads its count.
        /// </summary>
        private List<string> m_RecentFormulae;
        /// <summary>
        /// Columns offered in the Columns menu and passed to every UI2Stored, Stored2UI and
        /// evaluation call.
        /// </summary>
        private List<EvalOnXlsAppFld> m_Fields;

        private MemoEdit meFormulae;
        private BarManager bmEvalOnXls;
        private Bar bar1;
        private Bar bar2;
        private Bar bar3;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarSubItem bbiColumns;
        private BarSubItem bbiFunctions;
        private BarSubItem bbiResent;
        private LabelControl lblFormula;
        private BarSubItem bbiOperators;
        private BarButtonItem bbiClearRecent;

        /// <summary>
        /// Tag prefixes mark the group a dynamic bar item belongs to, and RemoveBarItems matches on
        /// them; recent items also carry the stored formula after the prefix.
        /// </summary>
        static string recentTag = "Recent_";
        static string clmnTag = "Clmn_";
        static string funcTag = "Func_";
        static string operatorTag = "Operator_";

        public static string GetXlsFormula(Guid operationId, string layoutCode, List<EvalOnXlsAppFld> columns)
        {
            // The dialog instance is created once and reused; later calls take their layout code
            // and refresh the column menu only when new columns are passed, so a null list keeps
            // the previous columns. The operationId argument is not used, the first instance
            // always gets Guid.Empty.
            if (m_EvalOnXlsFrm == null)
                m_EvalOnXlsFrm = new EvalOnXlsFrm(Guid.Empty, layoutCode, columns);
            else if (columns != null)
            {
                m_EvalOnXlsFrm.m_Fields = columns;
                m_EvalOnXlsFrm.BuildColumns();
            }
            m_EvalOnXlsFrm.m_LayoutCode = layoutCode;

            // The recent list is updated only after OK, which btnOk_Click sets once IsValid
            // passes; any other result returns null.
            if (m_EvalOnXlsFrm.ShowDialog() == DialogResult.OK)
            {
                m_EvalOnXlsFrm.UpdateRecentFormulae();
                return m_EvalOnXlsFrm.Formula;
            }
            return null;
        }

        /// <summary>
        /// Converts the editor text to stored form with the current fields each time it is read, so
        /// it reflects the latest edits.
        /// </summary>
        public string Formula { get { return EvalOnXls.UI2Stored(meFormulae.Text, m_Fields); } }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only builds the controls; the menus stay empty and m_Fields stays null.
        /// </summary>
        public EvalOnXlsFrm()
        {
            InitializeComponent();
        }

        public EvalOnXlsFrm(Guid operationId, string layoutCode, List<EvalOnXlsAppFld> fields) : base(operationId)
        {
            InitializeComponent();
            m_LayoutCode = layoutCode;
            m_Fields = fields;
            // The menus need the bar manager and submenus that InitializeComponent creates, and
            // BuildRecent must run before SetButtons, which reads m_RecentFormulae.
            BuildColumns();
            BuildFunctions();
            BuildOperators();
            BuildRecent();
            SetButtons();
        }
        /// <summary>
        /// Collects matches first and removes them afterwards, so Items is not changed while it is
        /// being enumerated. Matching is case-insensitive and only at the start of the Tag, and
        /// designer items with no Tag are never removed.
        /// </summary>
        private void RemoveBarItems(string tag)
        {
            List<BarItem> lst = new List<BarItem>();
            foreach (BarItem bi in bmEvalOnXls.Items)
                if (bi.Tag != null && bi.Tag.ToString().IndexOf(tag, StringComparison.InvariantCultureIgnoreCase) == 0)
                    lst.Add(bi);
            foreach (BarItem item in lst)
                bmEvalOnXls.Items.Remove(item);
        }

        /// <summary>
        /// Public so GetXlsFormula can rebuild the menu for new columns; the old column items are
        /// removed first, so repeated calls don't stack duplicates. The caption shows the column
        /// Name, and the item Name holds its Code.
        /// </summary>
        public void BuildColumns()
        {
            RemoveBarItems(clmnTag);
            foreach (EvalOnXlsAppFld col in m_Fields)
            {
                BarItem bi = new BarButtonItem { Caption = col.Name, Name = col.Code, Tag = clmnTag };
                bi.ItemClick += bb_ColumnClick;
                bmEvalOnXls.Items.Add(bi);
                bbiColumns.AddItem(bi);
            }
        }
        private void BuildFunctions()
        {
            // The function list comes from a workbook in the application folder. Column 1 marks
            // the rows in use, and column 3 holds the function text.
            string inputFileName = ILStandardLIB.ilStandardLIB.ApplicationFolder + "\\" + "Resources" + "\\"+ "XLSFunctions.xlsx";
            ExcelFile fileX = new XlsFile(inputFileName);

            // i is incremented before each read, so reading starts at row 2. The first row with an
            // empty column 1 ends the list, while a row with an empty column 3 is skipped and the
            // loop goes on.
            int i = 1;
            while (true)
            {
                i++;
                object curVal = fileX.GetCellValue(i, 1);
                if (curVal == null || String.IsNullOrEmpty(curVal.ToString().Trim())) 
                    break;

                curVal = fileX.GetCellValue(i, 3);
                string formula = curVal == null ? null : curVal.ToString().Trim();
                if (string.IsNullOrEmpty(formula)) continue;

                curVal = fileX.GetCellValue(i, 2);
                string caption = curVal == null ? null : curVal.ToString().Trim();

                // Commas become the view list separator in the caption. The item Name is the text
                // before the first '(', or the whole text if there is none. For example, with ';'
                // as the separator, "ROUND(x,y)" gives the caption "ROUND(x;y)" and the Name
                // "ROUND".
                string convFormula = formula.Replace(',',ILStandardLIB.ilStandardLIB.ListSeparator4View);
                int indx = formula.IndexOf('(');
                BarItem bi = new BarButtonItem { Caption = convFormula, Name = indx == -1 ? formula : formula.Substring(0, indx), Tag = funcTag };
                bi.ItemClick += bb_FunctionClick;
                bmEvalOnXls.Items.Add(bi);
                bbiFunctions.AddItem(bi);
            }
        }
        void BuildOperators()
        {
            // "&&" is used because a single "&" in a caption marks a mnemonic, and
            // bb_OperatorClick maps it back to "&". The last entry is the view list separator, and
            // the items are named Operator1 to Operator10 in array order.
            string[] operators = new string[] { "&&", "+", "-", "*", "^", "/", "(", ")", "%", ILStandardLIB.ilStandardLIB.ListSeparator4View.ToString() };
            int i = 0; 
            foreach (string op in operators)
            {
                i++;
                BarItem bi = new BarButtonItem { Caption = op, Name = "Operator" + i.ToString(), Tag = operatorTag };
                bi.ItemClick += bb_OperatorClick;
                bmEvalOnXls.Items.Add(bi);
                bbiOperators.AddItem(bi);
            }
        }

        void BuildRecent()
        {
            // The existing list object is cleared and reused rather than replaced.
            if (m_RecentFormulae == null)
                m_RecentFormulae = new List<string>();
            else
                m_RecentFormulae.Clear();

            RemoveBarItems(recentTag);
            // Split keeps empty entries, such as the single one an empty setting produces, and the
            // loop below skips them.
            string[] formulae = AppSettings.RecentXlsFormulae.Split(new string[] { RecentFormulaeSeparator}, StringSplitOptions.None);
            foreach (string formula in formulae)
                if (!string.IsNullOrEmpty(formula))
                    m_RecentFormulae.Add(formula);

            int i = 0;
            // ClearLinks empties the submenu, including the Clear button link, which is added back
            // at the end below a separator.
            bbiResent.ClearLinks();
            foreach (string formula in m_RecentFormulae)
            {
                i++;
                // The stored formula is converted to UI form, each "&" is doubled so it shows
                // literally, and the text is cut to 100 characters plus "...". A 130-character
                // text shows its first 100 characters and "...", while the Tag keeps the full
                // stored formula.
                string disp = EvalOnXls.Stored2UI(formula, m_Fields);
                disp = disp.Replace("&", "&&");
                disp = disp.Length > 100 ? disp.Substring(0, 100) + "..." : disp;
                BarItem bi = new BarButtonItem { Caption =disp, Name ="Code"+i.ToString(), Tag = recentTag + formula };
                bi.ItemClick += bb_RecentFormulaClick;
                bmEvalOnXls.Items.Add(bi);
                bbiResent.AddItem(bi);
            }
            bbiResent.AddItem(bbiClearRecent).BeginGroup = true;
        }
        private void SetButtons()
        {
            // Disables the Resent submenu when there is nothing to pick.
            bbiResent.Enabled = m_RecentFormulae.Count > 0;
        }
        private void InsertText(string txt)
        {
            // Inserts at SelectionStart without replacing selected text, adding a leading space
            // unless the caret is at 0, then moves the caret past the insert. For example, text
            // "A+" with the caret at 2 and "#Qty#" gives "A+ #Qty#" with the caret at 8.
            txt = (meFormulae.SelectionStart == 0 ? "" : " ") + txt;

            int selectionStart = meFormulae.SelectionStart;
            meFormulae.Text = meFormulae.Text.Insert(selectionStart, txt);
            meFormulae.SelectionStart = selectionStart + txt.Length;
        }

        private void bb_ColumnClick(object sender, ItemClickEventArgs e)
        {
            // Columns are written by display name between '#' marks, and this is the text Formula
            // passes to UI2Stored.
            InsertText("#" + e.Item.Caption + "#");
        }
        private void bb_FunctionClick(object sender, ItemClickEventArgs e)
        {
            InsertText(e.Item.Caption);
        }
     
        private void bb_RecentFormulaClick(object sender, ItemClickEventArgs e)
        {
            // Replaces the whole editor text instead of inserting. The stored formula is read from
            // the Tag after the prefix and converted to UI form with the current fields.
            meFormulae.Text = EvalOnXls.Stored2UI(e.Item.Tag.ToString().Remove(0, recentTag.Length), m_Fields);
        }
        private void bb_OperatorClick(object sender, ItemClickEventArgs e)
        {
            if (e.Item.Caption == "&&")
                InsertText("&");
            else
                InsertText(e.Item.Caption);
        }
        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            // Assigned after the base call, so this value replaces whatever the base sets.
            FrmLayoutVersion = "A4DDCFF8-5AFC-47DA-822F-538D9073F05B";
        }

        private void EvalOnXlsFrm_Load(object sender, EventArgs e)
        {
            // Layout is restored and saved under m_LayoutCode, which GetXlsFormula sets before
            // ShowDialog, so each caller's code keeps its own stored layout.
            ilLIB.RestoreControlLayout(this, m_LayoutCode);
            PrepareControls(bmEvalOnXls);
            AdjustStandardButtonsPositions(true, true);
            // Applied last, after PrepareControls and the button positioning, so the dialog ends
            // up resizable.
            this.FormBorderStyle = FormBorderStyle.Sizable;
        }

        private void EvalOnXlsFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ilLIB.SaveControlLayout(this, m_LayoutCode);
        }

        private void EvalOnXlsFrm_Shown(object sender, EventArgs e)
        {
            // Rebuilt on every showing, because the single instance is reused while the saved list
            // and the fields can change between calls.
            BuildRecent();
            SetButtons();
        }

        public void UpdateRecentFormulae()
        {
            // Empty formulae are never saved.
            string formula = Formula;
            if (string.IsNullOrEmpty(formula))
                return;

            // Moves the formula to the front. The first case-insensitively equal entry is removed,
            // the formula is inserted at 0, and the list is cut to 15. With 15 entries and a new
            // formula, the formula becomes entry 0 and the old last entry is dropped. If it was
            // already entry 7, it moves to 0 and nothing is dropped.
            List<string> recent = AppSettings.RecentXlsFormulae.Split(new string[] { RecentFormulaeSeparator }, StringSplitOptions.None).ToList();

            //удалить из списка если уже есть
            for (int i = 0; i < recent.Count; i++)
                if (string.Compare(recent[i], formula, true) == 0)
                {
                    recent.RemoveAt(i);
                    break;
                }

            recent.Insert(0, formula);
            while (recent.Count > 15) recent.RemoveAt(recent.Count - 1);
            AppSettings.RecentXlsFormulae = string.Join(RecentFormulaeSeparator, recent);
            AppSettings.Save();
        }

        private bool IsValid()
        {
            // Evaluates the formula against m_Fields. A TFormula result holding an error value is
            // rejected with its error text, and any exception is rejected with its message;
            // everything else passes.
            try
            {
                EvalOnXls exp = new EvalOnXls(Formula, m_Fields);
                object val = exp.Calc(m_Fields);

                if (val is TFormula)
                {
                    object ret = (val as TFormula).Result;
                    if (ret is TFlxFormulaErrorValue)
                    {
                        ilLIB.MsgBox(TFormulaMessages.ErrString((TFlxFormulaErrorValue)ret));
                        return false;
                    }
                }
            }
            catch (System.Exception exc)
            {
                ilLIB.MsgBox(exc.Message);
                return false;
            }
            return true;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The designer sets btnOk's DialogResult to None, so the dialog closes with OK only
            // from here, after validation.
            if (IsValid())
                DialogResult = DialogResult.OK;
        }

        private void bbiClearRecent_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Clears the saved list and rebuilds at once, leaving only the Clear button and
            // disabling the submenu.
            AppSettings.RecentXlsFormulae = "";
            AppSettings.Save();
            BuildRecent();
            SetButtons();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer components container.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmEvalOnXls = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiColumns = new DevExpress.XtraBars.BarSubItem();
            this.bbiFunctions = new DevExpress.XtraBars.BarSubItem();
            this.bbiOperators = new DevExpress.XtraBars.BarSubItem();
            this.bbiResent = new DevExpress.XtraBars.BarSubItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.bbiClearRecent = new DevExpress.XtraBars.BarButtonItem();
            this.meFormulae = new DevExpress.XtraEditors.MemoEdit();
            this.lblFormula = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmEvalOnXls)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meFormulae.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 190);
            this.pcDialog.Size = new System.Drawing.Size(709, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(1496, 14);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(2797, 14);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmEvalOnXls
            // 
            this.bmEvalOnXls.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmEvalOnXls.DockControls.Add(this.barDockControlTop);
            this.bmEvalOnXls.DockControls.Add(this.barDockControlBottom);
            this.bmEvalOnXls.DockControls.Add(this.barDockControlLeft);
            this.bmEvalOnXls.DockControls.Add(this.barDockControlRight);
            this.bmEvalOnXls.Form = this;
            this.bmEvalOnXls.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiColumns,
            this.bbiFunctions,
            this.bbiResent,
            this.bbiOperators,
            this.bbiClearRecent});
            this.bmEvalOnXls.MainMenu = this.bar2;
            this.bmEvalOnXls.MaxItemId = 9;
            this.bmEvalOnXls.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiColumns),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiFunctions),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiOperators),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiResent)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiColumns
            // 
            this.bbiColumns.Caption = "Columns";
            this.bbiColumns.Id = 2;
            this.bbiColumns.Name = "bbiColumns";
            // 
            // bbiFunctions
            // 
            this.bbiFunctions.Caption = "Functions";
            this.bbiFunctions.Id = 3;
            this.bbiFunctions.Name = "bbiFunctions";
            // 
            // bbiOperators
            // 
            this.bbiOperators.Caption = "Operators";
            this.bbiOperators.Id = 7;
            this.bbiOperators.Name = "bbiOperators";
            // 
            // bbiResent
            // 
            this.bbiResent.Caption = "Resent";
            this.bbiResent.Id = 5;
            this.bbiResent.Name = "bbiResent";
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            this.bar2.Visible = false;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            this.bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.bmEvalOnXls;
            this.barDockControlTop.Size = new System.Drawing.Size(709, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 233);
            this.barDockControlBottom.Manager = this.bmEvalOnXls;
            this.barDockControlBottom.Size = new System.Drawing.Size(709, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.bmEvalOnXls;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 184);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(709, 49);
            this.barDockControlRight.Manager = this.bmEvalOnXls;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 184);
            // 
            // bbiClearRecent
            // 
            this.bbiClearRecent.Caption = "Clear";
            this.bbiClearRecent.Id = 8;
            this.bbiClearRecent.Name = "bbiClearRecent";
            this.bbiClearRecent.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiClearRecent_ItemClick);
            // 
            // meFormulae
            // 
            this.meFormulae.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.meFormulae.Location = new System.Drawing.Point(12, 71);
            this.meFormulae.Name = "meFormulae";
            this.meFormulae.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.meFormulae.Properties.Appearance.Options.UseFont = true;
            this.meFormulae.Size = new System.Drawing.Size(685, 113);
            this.meFormulae.TabIndex = 5;
            // 
            // lblFormula
            // 
            this.lblFormula.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblFormula.Appearance.Options.UseFont = true;
            this.lblFormula.Location = new System.Drawing.Point(12, 51);
            this.lblFormula.Name = "lblFormula";
            this.lblFormula.Size = new System.Drawing.Size(46, 13);
            this.lblFormula.TabIndex = 10;
            this.lblFormula.Text = "Formula";
            // 
            // EvalOnXlsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 256);
            this.Controls.Add(this.lblFormula);
            this.Controls.Add(this.meFormulae);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "EvalOnXlsFrm";
            this.Text = "EvalOnXlsFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EvalOnXlsFrm_FormClosing);
            this.Load += new System.EventHandler(this.EvalOnXlsFrm_Load);
            this.Shown += new System.EventHandler(this.EvalOnXlsFrm_Shown);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.meFormulae, 0);
            this.Controls.SetChildIndex(this.lblFormula, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmEvalOnXls)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meFormulae.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
