/*
 * Loads a localization table from an XML file into a DataSet and shows it in a DevExpress grid.
 * The grid is filtered to the rows whose Categ matches the name of a form or user control found
 * under the parent passed in. Edits are written back to the same file on save, or kept or rejected
 * through a prompt before another open and on close. In dev mode all columns are editable and rows
 * can be copied and pasted. The same XML can also feed a merge of one language column from a
 * second file, and the grid can be exported to xlsx or docx.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace EvroLia {
    public class LocalizeFrm : ilForm {
        private BarManager bmLocalizeExn;
        private Bar bar1;
        private Bar bar2;
        private Bar bar3;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarButtonItem bbiOpen;
        private BarButtonItem bbiSave;
        private BarStaticItem bsiLanguageCode;
        private BarEditItem beiLanguageCode;
        private RepositoryItemBreadCrumbEdit repositoryItemBreadCrumbEdit1;
        private RepositoryItemLookUpEdit repositoryItemLookUpEdit1;
        private RepositoryItemComboBox repositoryItemComboBox1;
        private BarButtonItem bbiUpdateLanguage;
        private GridControl xgcUser;
        private GridView xgvUser;
        private GridColumn gcCateg;
        private GridColumn gcName;
        private GridColumn gcDataen;
        private GridColumn gcData;
        private BarButtonItem bbiCopyRow;
        private BarButtonItem bbiPasteRow;
        private GridColumn gcId;
        private GridColumn gcComments;
        private BarButtonItem bbiExort2Excel;
        private BarButtonItem bbiExportToWord;
        private BarCheckItem bbiShowAll;

        /// <summary>
        /// True once DoOpen has created m_Data; every button's enabled state in SetButtons follows
        /// it.
        /// </summary>
        private bool m_DataLoaded { get { return m_Data != null; } }
        /// <summary>
        /// Trimmed combo text, or "" when nothing is chosen; it only appears in the confirmation
        /// text of UpdateLanguage.
        /// </summary>
        private string m_Lang { get { return beiLanguageCode.EditValue == null ? "" : beiLanguageCode.EditValue.ToString().Trim(); } }
        /// <summary>
        /// Picks the column that is edited and merged: a code such as "fr" gives the field
        /// "Datafr".
        /// </summary>
        private string m_Lang2Letters { get { return ilLIB.LanguageTwoLetters; } }

        DataSet m_Data = null;
        string m_FileName = "";
        /// <summary>
        /// int.MinValue marks an empty copy buffer. Only a grid row handle is kept, so paste reads
        /// whatever row sits at that handle when it runs.
        /// </summary>
        int m_BufferRow = int.MinValue;
        /// <summary>
        /// Built once by CollectControls in the constructor and reused by every Categ IN (...) row
        /// filter.
        /// </summary>
        string m_Ctrls = "";
        Control m_Parent = null;
        private IContainer components = null;


        public LocalizeFrm(Control parent, string fileName) {
            InitializeComponent();

            // Preselects the first language name, "English".
            beiLanguageCode.EditValue = repositoryItemComboBox1.Items[0];

            // SetButtons hides Update Language on every call anyway, so this only decides whether
            // copy and paste are shown.
            if (!ilLIB.DevMode) {
                bbiUpdateLanguage.Visibility = BarItemVisibility.Never;
                bbiCopyRow.Visibility = BarItemVisibility.Never;
                bbiPasteRow.Visibility = BarItemVisibility.Never;
            }

            bbiShowAll.Checked = false;
            SetButtons();
            m_FileName = fileName;
            m_Parent = parent;
            // Must run before Load, because DoOpen builds its row filter from m_Ctrls.
            CollectControls(m_Parent);
        }

        public override void SetControlsLayoutVersion() {
            base.SetControlsLayoutVersion();
            FrmLayoutVersion = "68D7EF38-F03B-4B46-984C-044ED8BD2FBC"; // increment it what ever the forrm changes
            xgcUser.MainView.OptionsLayout.LayoutVersion = "F7919EDA-01A5-46D0-8DC4-2AAC1167B320"; //increment it whenever the colume configuration changes.            
        }

        /// <summary>
        /// Editing is committed first so HasChanges sees an open cell edit. Answering No, or having
        /// no changes, calls RejectChanges, so unsaved edits are dropped.
        /// </summary>
        private void WarnForSave() {
            if (m_Data != null) {
                CommitEditing();
                if (m_Data.HasChanges() && MessageBox.Show(this, "There are changes. Save?", "Save", MessageBoxButtons.YesNo) == DialogResult.Yes) DoSave(); else m_Data.RejectChanges();
            }
        }

        /// <summary>
        /// Pushes the editor value into the cell, closes the editor, then ends the row edit so the
        /// value reaches the DataRow.
        /// </summary>
        private void CommitEditing() {
            xgvUser.PostEditor();
            xgvUser.CloseEditor();
            xgvUser.UpdateCurrentRow();
        }

        #region // Form

        private void LocalizeFrm_Load(object sender, EventArgs e) {
            // Layout is restored before DoOpen loads the file given to the constructor.
            ilLIB.RestoreControlLayout(this, "Extraxion");
            DoOpen();
        }

        private void Main_FormClosing(object sender, FormClosingEventArgs e) {
            // The layout is saved only outside dev mode. Closing is never cancelled, so the prompt
            // either saves or discards.
            if (!ilLIB.DevMode)
                ilLIB.SaveControlLayout(this, "Extraxion", null);

            WarnForSave();
        }

        #endregion

        #region // Events
        private void bbiOpen_ItemClick(object sender, ItemClickEventArgs e) {
            WarnForSave();

            string fn = ilLIB.GetFileToOpen("XML (*.xml)|*.xml");
            // An empty name means the dialog was cancelled; the current data, already saved or
            // rejected above, stays loaded.
            if (fn == "") return;

            m_FileName = fn;
            // DoOpen calls WarnForSave again, but no changes remain, so there is no second prompt.
            DoOpen();
        }

        private void bbiSave_ItemClick(object sender, ItemClickEventArgs e) {
            DoSave();
        }

        private void bbiUpdateLanguage_ItemClick(object sender, ItemClickEventArgs e) {
            if (m_Data == null)
                MessageBox.Show("The base file should be loaded");
            else
                UpdateLanguage();
        }

        private void bbiCopyRow_ItemClick(object sender, ItemClickEventArgs e) {
            if (!m_DataLoaded) return;
            CommitEditing();
            m_BufferRow = xgvUser.FocusedRowHandle;
            SetButtons();
        }

        private void bbiPasteRow_ItemClick(object sender, ItemClickEventArgs e) {
            if (m_BufferRow == int.MinValue) return;

            CommitEditing();
            foreach (GridColumn c in xgvUser.Columns) {
                // Only fields starting with "Data" in any case are pasted, such as "Dataen" or
                // "Datafr". Id, Categ, Name and Comments stay as they are.
                if (c.FieldName.IndexOf("Data", StringComparison.InvariantCultureIgnoreCase) != 0) continue;
                object v = xgvUser.GetRowCellValue(m_BufferRow, c);
                xgvUser.SetRowCellValue(xgvUser.FocusedRowHandle, c, v);
            }
            // A second commit stores the pasted values in the focused DataRow.
            CommitEditing();
        }


        private void bbiExort2Excel_ItemClick(object sender, ItemClickEventArgs e) {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Save Xlsx Files";
            sfd.OverwritePrompt = true;
            sfd.DefaultExt = "xlsx";
            sfd.Filter = "Xlsx files (*.xlsx)|*.xlsx";
            sfd.FilterIndex = 1;

            if (sfd.ShowDialog() == DialogResult.OK) {
                // Exports the grid view, so the current row filter and visible columns shape the
                // file.
                xgvUser.ExportToXlsx(sfd.FileName);
            }
        }
        private void bbiExportToWord_ItemClick(object sender, ItemClickEventArgs e) {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Save Docx Files";
            sfd.OverwritePrompt = true;
            sfd.DefaultExt = "docx";
            sfd.Filter = "Docx files (*.docx)|*.docx";
            sfd.FilterIndex = 1;

            if (sfd.ShowDialog() == DialogResult.OK) {
                xgvUser.ExportToDocx(sfd.FileName);
            }
        }
        #endregion

        /// <summary>
        /// Visibility is forced off for Open, the language label and combo, and Update Language on
        /// every call, overriding the constructor.
        /// </summary>
        private void SetButtons() {
            bbiSave.Enabled = m_DataLoaded;
            bbiUpdateLanguage.Enabled = m_DataLoaded;
            bbiCopyRow.Enabled = m_DataLoaded;
            bbiPasteRow.Enabled = m_BufferRow != int.MinValue;
            bbiExort2Excel.Enabled = m_DataLoaded;
            bbiExportToWord.Enabled = m_DataLoaded;
            bbiShowAll.Enabled = m_DataLoaded;


            bbiOpen.Visibility = BarItemVisibility.Never;
            bsiLanguageCode.Visibility = BarItemVisibility.Never;
            beiLanguageCode.Visibility = BarItemVisibility.Never;
            bbiUpdateLanguage.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Callers follow this with SetButtons so Paste is disabled again.
        /// </summary>
        private void ClearBufferRow() {
            m_BufferRow = int.MinValue;
        }

        /// <summary>
        /// A missing Id column is filled from 1001 upward (pre-increment from 1000: first row 1001,
        /// second 1002). A missing Comments column is added empty. Both happen before
        /// AcceptChanges, so they don't count as edits.
        /// </summary>
        private void AddFields() {
            DataTable dt = m_Data.Tables[0];

            DataColumn dc = dt.Columns["Id"];
            if (dc == null) {
                dt.Columns.Add("Id", typeof(int));
                int i = 1000;
                foreach (DataRow dr in dt.Rows) dr["Id"] = ++i;
            }

            dc = dt.Columns["Comments"];
            if (dc == null) {
                dt.Columns.Add("Comments", typeof(string));
            }            
        }

        private void CollectControls(Control parent) {
            // && binds tighter than ||, so the name check applies only to ilUserControl; an
            // empty ilForm name gives no category either. The whole control tree is walked. Two
            // named forms give "'FrmA' , 'FrmB'", which is used inside an IN (...) filter.
            string category = parent is ilForm || parent is ilUserControl && !string.IsNullOrEmpty(parent.Name) ? parent.Name : "";
            if (!string.IsNullOrEmpty(category)) m_Ctrls += (string.IsNullOrEmpty(m_Ctrls) ? "" : " , ") + "'" + category + "'";
            foreach (Control ctrl in parent.Controls) CollectControls(ctrl);
        }

        private void DoOpen() {
            WarnForSave();

            m_Data = new DataSet("temp");
            m_Data.ReadXml(m_FileName, XmlReadMode.ReadSchema);
            // A file without an inline schema yields no tables under ReadSchema, so it is read
            // again with the schema inferred. Only Tables[0] is used afterward.
            if (m_Data.Tables.Count == 0) m_Data.ReadXml(m_FileName, XmlReadMode.InferSchema);
            AddFields();
            // Marks loaded rows unchanged so WarnForSave only reacts to user edits.
            m_Data.AcceptChanges();

            xgcUser.BeginUpdate();
            // Clearing the columns in dev mode lets the grid generate one per DataTable column.
            // Otherwise the designer columns stay, with key columns locked, English read-only, no
            // adding or deleting of rows, and the translate column bound to Data plus the
            // two-letter code.
            if (ilLIB.DevMode) xgvUser.Columns.Clear(); else {
                gcId.OptionsColumn.AllowEdit = false;
                gcId.OptionsColumn.AllowFocus = false;
                gcCateg.OptionsColumn.AllowEdit = false;
                gcCateg.OptionsColumn.AllowFocus = false;
                gcDataen.OptionsColumn.ReadOnly = true;
                gcName.OptionsColumn.AllowEdit = false;
                gcName.OptionsColumn.AllowFocus = false;
                xgvUser.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
                xgvUser.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;

                gcData.FieldName = "Data" + m_Lang2Letters;
                gcData.Caption = m_Lang2Letters;
            }
            DataView dv = new DataView(m_Data.Tables[0]);
            dv.RowFilter = string.Format("(Categ IN ({0}))", m_Ctrls);

            xgcUser.DataSource = dv;
            // This column exists because the grid generated columns after AddFields guaranteed an
            // Id field.
            if (ilLIB.DevMode) xgvUser.Columns["Id"].VisibleIndex = 0;
            xgcUser.EndUpdate();

            ClearBufferRow();
            SetButtons();
        }

        private void DoSave() {
            CommitEditing();
            // Writing the schema lets the next ReadSchema load succeed without inference.
            // AcceptChanges then clears the change flags.
            m_Data.WriteXml(m_FileName, XmlWriteMode.WriteSchema);
            m_Data.AcceptChanges();
            ClearBufferRow();
            SetButtons();
        }

        /// <summary>
        /// Merges one language column from another XML file. The column comes from m_Lang2Letters,
        /// not from the combo. Merged values stay unsaved until Save or the close prompt.
        /// </summary>
        private void UpdateLanguage() {
            if (MessageBox.Show(string.Format("Updating language '{0}'. Correct?", m_Lang), "Language check", MessageBoxButtons.YesNo) == DialogResult.No) return;

            string fn = ilLIB.GetFileToOpen("XML (*.xml)|*.xml");
            if (fn == "") return;

            DataSet ds = new DataSet("temp");
            ds.ReadXml(fn, XmlReadMode.InferSchema);

            DataTable dtUpdates = ds.Tables[0];
            DataTable dt = m_Data.Tables[0];
            string newfield = "Data" + m_Lang2Letters;

            try {
                Cursor.Current = Cursors.WaitCursor;
                foreach (DataRow dr in dtUpdates.Rows) {
                    // Single quotes are doubled for the filter syntax: Don't becomes 'Don''t'.
                    DataRow[] rs = dt.Select(string.Format("(Categ = '{0}') and (Name = '{1}')", dr["Categ"].ToString().Replace("'", "''"), dr["Name"].ToString().Replace("'", "''")));
                    // A value is copied only on exactly one Categ and Name match; no match or
                    // duplicate matches are skipped.
                    if (rs.Length == 1) rs[0][newfield] = dr[newfield];
                }
            }
            finally {
                Cursor.Current = Cursors.Default;
            }

        }

        private void bbiShowAll_CheckedChanged(object sender, ItemClickEventArgs e) {
            DataView dv = xgcUser.DataSource as DataView;
            // Checked clears the filter so every row shows; unchecked restores the control-name
            // filter.
            dv.RowFilter = bbiShowAll.Checked ? "" : string.Format("(Categ IN ({0}))", m_Ctrls);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: the toolbar bar, a fixed language-name combo, and the grid with six
        /// columns. All item click handlers are wired here, plus Load and FormClosing.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            bmLocalizeExn = new BarManager(components);
            bar1 = new Bar();
            bbiOpen = new BarButtonItem();
            bsiLanguageCode = new BarStaticItem();
            beiLanguageCode = new BarEditItem();
            repositoryItemComboBox1 = new RepositoryItemComboBox();
            bbiSave = new BarButtonItem();
            bbiExort2Excel = new BarButtonItem();
            bbiExportToWord = new BarButtonItem();
            bbiUpdateLanguage = new BarButtonItem();
            bbiCopyRow = new BarButtonItem();
            bbiPasteRow = new BarButtonItem();
            bar2 = new Bar();
            bar3 = new Bar();
            barDockControlTop = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            barDockControlLeft = new BarDockControl();
            barDockControlRight = new BarDockControl();
            repositoryItemBreadCrumbEdit1 = new RepositoryItemBreadCrumbEdit();
            repositoryItemLookUpEdit1 = new RepositoryItemLookUpEdit();
            xgcUser = new GridControl();
            xgvUser = new GridView();
            gcId = new GridColumn();
            gcCateg = new GridColumn();
            gcName = new GridColumn();
            gcDataen = new GridColumn();
            gcData = new GridColumn();
            gcComments = new GridColumn();
            bbiShowAll = new BarCheckItem();
            ((ISupportInitialize)bmLocalizeExn).BeginInit();
            ((ISupportInitialize)repositoryItemComboBox1).BeginInit();
            ((ISupportInitialize)repositoryItemBreadCrumbEdit1).BeginInit();
            ((ISupportInitialize)repositoryItemLookUpEdit1).BeginInit();
            ((ISupportInitialize)xgcUser).BeginInit();
            ((ISupportInitialize)xgvUser).BeginInit();
            SuspendLayout();
            // 
            // ttcCommon
            // 
            ttcCommon.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(161)));
            ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmLocalizeExn
            // 
            bmLocalizeExn.Bars.AddRange(new Bar[] { bar1, bar2, bar3 });
            bmLocalizeExn.DockControls.Add(barDockControlTop);
            bmLocalizeExn.DockControls.Add(barDockControlBottom);
            bmLocalizeExn.DockControls.Add(barDockControlLeft);
            bmLocalizeExn.DockControls.Add(barDockControlRight);
            bmLocalizeExn.Form = this;
            bmLocalizeExn.Items.AddRange(new BarItem[] { bbiSave, bbiOpen, beiLanguageCode, bsiLanguageCode, bbiUpdateLanguage, bbiCopyRow, bbiPasteRow, bbiExort2Excel, bbiExportToWord, bbiShowAll });
            bmLocalizeExn.MainMenu = bar2;
            bmLocalizeExn.MaxItemId = 11;
            bmLocalizeExn.RepositoryItems.AddRange(new RepositoryItem[] { repositoryItemBreadCrumbEdit1, repositoryItemLookUpEdit1, repositoryItemComboBox1 });
            bmLocalizeExn.StatusBar = bar3;
            // 
            // bar1
            // 
            bar1.BarName = "Tools";
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
                new LinkPersistInfo(bbiOpen),
                new LinkPersistInfo(bsiLanguageCode, true),
                new LinkPersistInfo(BarLinkUserDefines.Width, beiLanguageCode, "", false, true, true, 146),
                new LinkPersistInfo(bbiSave, true),
                new LinkPersistInfo(bbiShowAll, true),
                new LinkPersistInfo(bbiExort2Excel, true),
                new LinkPersistInfo(bbiExportToWord),
                new LinkPersistInfo(bbiUpdateLanguage, true),
                new LinkPersistInfo(bbiCopyRow, true),
                new LinkPersistInfo(bbiPasteRow) });
            bar1.OptionsBar.AllowQuickCustomization = false;
            bar1.OptionsBar.DrawBorder = false;
            bar1.OptionsBar.DrawDragBorder = false;
            bar1.OptionsBar.UseWholeRow = true;
            bar1.Text = "Tools";
            // 
            // bbiOpen
            // 
            bbiOpen.Caption = "Open";
            bbiOpen.Id = 1;
            bbiOpen.Name = "bbiOpen";
            bbiOpen.ItemClick += new ItemClickEventHandler(bbiOpen_ItemClick);
            // 
            // bsiLanguageCode
            // 
            bsiLanguageCode.Caption = "Language";
            bsiLanguageCode.Id = 3;
            bsiLanguageCode.Name = "bsiLanguageCode";
            // 
            // beiLanguageCode
            // 
            beiLanguageCode.Caption = "Language code";
            beiLanguageCode.Description = "Language code";
            beiLanguageCode.Edit = repositoryItemComboBox1;
            beiLanguageCode.Id = 2;
            beiLanguageCode.Name = "beiLanguageCode";
            // 
            // repositoryItemComboBox1
            // 
            repositoryItemComboBox1.AutoHeight = false;
            repositoryItemComboBox1.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            repositoryItemComboBox1.DropDownRows = 9;
            repositoryItemComboBox1.Items.AddRange(new object[] { "English", "French", "German", "Greek", "Hebrew", "Italian", "Spanish (Latin America)", "Spanish (Mexican)", "Turkish" });
            repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            repositoryItemComboBox1.TextEditStyle = TextEditStyles.DisableTextEditor;
            // 
            // bbiSave
            // 
            bbiSave.Caption = "Save";
            bbiSave.Id = 0;
            bbiSave.Name = "bbiSave";
            bbiSave.ItemClick += new ItemClickEventHandler(bbiSave_ItemClick);
            // 
            // bbiExort2Excel
            // 
            bbiExort2Excel.Caption = "Export to Excel";
            bbiExort2Excel.Id = 8;
            bbiExort2Excel.Name = "bbiExort2Excel";
            bbiExort2Excel.ItemClick += new ItemClickEventHandler(bbiExort2Excel_ItemClick);
            // 
            // bbiExportToWord
            // 
            bbiExportToWord.Caption = "Export to Word";
            bbiExportToWord.Id = 9;
            bbiExportToWord.Name = "bbiExportToWord";
            bbiExportToWord.ItemClick += new ItemClickEventHandler(bbiExportToWord_ItemClick);
            // 
            // bbiUpdateLanguage
            // 
            bbiUpdateLanguage.Caption = "Update Language";
            bbiUpdateLanguage.Id = 5;
            bbiUpdateLanguage.Name = "bbiUpdateLanguage";
            bbiUpdateLanguage.ItemClick += new ItemClickEventHandler(bbiUpdateLanguage_ItemClick);
            // 
            // bbiCopyRow
            // 
            bbiCopyRow.Caption = "Copy row";
            bbiCopyRow.Id = 6;
            bbiCopyRow.Name = "bbiCopyRow";
            bbiCopyRow.ItemClick += new ItemClickEventHandler(bbiCopyRow_ItemClick);
            // 
            // bbiPasteRow
            // 
            bbiPasteRow.Caption = "Paste row language data";
            bbiPasteRow.Id = 7;
            bbiPasteRow.Name = "bbiPasteRow";
            bbiPasteRow.ItemClick += new ItemClickEventHandler(bbiPasteRow_ItemClick);
            // 
            // bar2
            // 
            bar2.BarName = "Main menu";
            bar2.DockCol = 0;
            bar2.DockRow = 1;
            bar2.DockStyle = BarDockStyle.Top;
            bar2.OptionsBar.MultiLine = true;
            bar2.OptionsBar.UseWholeRow = true;
            bar2.Text = "Main menu";
            bar2.Visible = false;
            // 
            // bar3
            // 
            bar3.BarName = "Status bar";
            bar3.CanDockStyle = BarCanDockStyle.Bottom;
            bar3.DockCol = 0;
            bar3.DockRow = 0;
            bar3.DockStyle = BarDockStyle.Bottom;
            bar3.OptionsBar.AllowQuickCustomization = false;
            bar3.OptionsBar.DrawDragBorder = false;
            bar3.OptionsBar.UseWholeRow = true;
            bar3.Text = "Status bar";
            bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Location = new Point(0, 0);
            barDockControlTop.Manager = bmLocalizeExn;
            barDockControlTop.Size = new Size(843, 49);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = DockStyle.Bottom;
            barDockControlBottom.Location = new Point(0, 507);
            barDockControlBottom.Manager = bmLocalizeExn;
            barDockControlBottom.Size = new Size(843, 23);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = DockStyle.Left;
            barDockControlLeft.Location = new Point(0, 49);
            barDockControlLeft.Manager = bmLocalizeExn;
            barDockControlLeft.Size = new Size(0, 458);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = DockStyle.Right;
            barDockControlRight.Location = new Point(843, 49);
            barDockControlRight.Manager = bmLocalizeExn;
            barDockControlRight.Size = new Size(0, 458);
            // 
            // repositoryItemBreadCrumbEdit1
            // 
            repositoryItemBreadCrumbEdit1.AutoHeight = false;
            repositoryItemBreadCrumbEdit1.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            repositoryItemBreadCrumbEdit1.Name = "repositoryItemBreadCrumbEdit1";
            // 
            // repositoryItemLookUpEdit1
            // 
            repositoryItemLookUpEdit1.AutoHeight = false;
            repositoryItemLookUpEdit1.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            repositoryItemLookUpEdit1.Name = "repositoryItemLookUpEdit1";
            // 
            // xgcUser
            // 
            xgcUser.Dock = DockStyle.Fill;
            xgcUser.Location = new Point(0, 49);
            xgcUser.MainView = xgvUser;
            xgcUser.MenuManager = bmLocalizeExn;
            xgcUser.Name = "xgcUser";
            xgcUser.Size = new Size(843, 458);
            xgcUser.TabIndex = 14;
            xgcUser.UseEmbeddedNavigator = true;
            xgcUser.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { xgvUser });
            // 
            // xgvUser
            // 
            xgvUser.Columns.AddRange(new GridColumn[] { gcId, gcCateg, gcName, gcDataen, gcData, gcComments });
            xgvUser.GridControl = xgcUser;
            xgvUser.Name = "xgvUser";
            xgvUser.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            xgvUser.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            xgvUser.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            // 
            // gcId
            // 
            gcId.Caption = "Id";
            gcId.FieldName = "Id";
            gcId.Name = "gcId";
            gcId.Visible = true;
            gcId.VisibleIndex = 0;
            gcId.Width = 36;
            // 
            // gcCateg
            // 
            gcCateg.Caption = "Form-messages";
            gcCateg.FieldName = "Categ";
            gcCateg.Name = "gcCateg";
            gcCateg.Visible = true;
            gcCateg.VisibleIndex = 1;
            gcCateg.Width = 125;
            // 
            // gcName
            // 
            gcName.Caption = "Code";
            gcName.FieldName = "Name";
            gcName.Name = "gcName";
            gcName.Visible = true;
            gcName.VisibleIndex = 2;
            gcName.Width = 144;
            // 
            // gcDataen
            // 
            gcDataen.Caption = "English";
            gcDataen.FieldName = "Dataen";
            gcDataen.Name = "gcDataen";
            gcDataen.Visible = true;
            gcDataen.VisibleIndex = 3;
            gcDataen.Width = 275;
            // 
            // gcData
            // 
            gcData.Caption = "Translate";
            gcData.FieldName = "Data";
            gcData.Name = "gcData";
            gcData.Visible = true;
            gcData.VisibleIndex = 4;
            gcData.Width = 245;
            // 
            // gcComments
            // 
            gcComments.Caption = "Comments";
            gcComments.FieldName = "Comments";
            gcComments.Name = "gcComments";
            gcComments.Visible = true;
            gcComments.VisibleIndex = 5;
            // 
            // bbiShowAll
            // 
            bbiShowAll.Caption = "Show All";
            bbiShowAll.CheckBoxVisibility = CheckBoxVisibility.AfterText;
            bbiShowAll.Id = 10;
            bbiShowAll.Name = "bbiShowAll";
            bbiShowAll.CheckedChanged += new ItemClickEventHandler(bbiShowAll_CheckedChanged);
            // 
            // LocalizeFrm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(843, 530);
            Controls.Add(xgcUser);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "LocalizeFrm";
            Text = "Localize Extraxion";
            FormClosing += new FormClosingEventHandler(Main_FormClosing);
            Load += new EventHandler(LocalizeFrm_Load);
            ((ISupportInitialize)bmLocalizeExn).EndInit();
            ((ISupportInitialize)repositoryItemComboBox1).EndInit();
            ((ISupportInitialize)repositoryItemBreadCrumbEdit1).EndInit();
            ((ISupportInitialize)repositoryItemLookUpEdit1).EndInit();
            ((ISupportInitialize)xgcUser).EndInit();
            ((ISupportInitialize)xgvUser).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
