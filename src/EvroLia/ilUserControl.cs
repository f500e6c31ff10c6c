/*
 * Base user control for DevExpress screens. It binds DataSet tables to grids and vertical grids
 * and builds an editor for each column from that column's spec string, read through ilLIB.ColSpec
 * and ilLIB.ReadToken. SetupGrid attaches validation and editor events and binds the data, either
 * directly or through a relation from AddRelationship. It then calls SetupGridColumns, which sets
 * visibility, captions and editors via CreateRepositoryItem, and SetupGridColumnAggregates, which
 * adds sums. SetupVerticalGrid does the same for vertical-grid rows and also groups them under
 * category rows. Button-edit clicks and display text go to AssociatedForm through ilFormInterface
 * when it is set, otherwise to this control's virtual handlers. Table-name lookups read
 * FrmDataSet, so it must be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Utils.Menu;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Menu;

using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;

using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using System.Data;
using static EvroLia.ilAppSettings;
using ILStandardLIB;

namespace EvroLia
{
/// <summary>
/// Every place that uses AssociatedForm casts it to ilFormInterface, so any form assigned there
/// must implement that interface or those calls throw InvalidCastException.
/// </summary>
public class ilUserControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Tooltip controller built in InitializeComponent and owned by the components container.
        /// SetBarItemProps falls back to it when a bar manager has no controller and no associated
        /// form supplies one.
        /// </summary>
        public DevExpress.Utils.ToolTipController ttcCommon;

        protected virtual string CtrlAuxName {get {return null; }}
        protected virtual string LayoutVersion {get {return String.Empty; }}

        private DataSet fFrmDataSet = null;
        /// <summary>
        /// When non-null, this form is used for OperationId, resource lookups, button-edit routing
        /// and as the container handed to ilLIB.PrepareControlsOfParent.
        /// </summary>
        private System.Windows.Forms.Form fAssociatedForm = null;

        private string fFrmCode = "";
        private string fFlagsStr = "";

        /// <summary>
        /// Popup items from every PrepareDXPopupMenuItem call share this one list. At popup time
        /// each item is matched to its control by a Tag that ends with that control's code.
        /// </summary>
        private List<DevExpress.Utils.Menu.DXMenuItem> dxMenuItems = new List<DXMenuItem>();
        /// <summary>
        /// At most one filtered lookup view exists at a time. ShownEditor creates it, and the next
        /// ShownEditor or HiddenEditor disposes it.
        /// </summary>
        private DataView clone = null;

        /// <summary>
        /// Container created in InitializeComponent and disposed in Dispose; ttcCommon is
        /// registered in it.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// This parameterless constructor is also what ResetControlLayout relies on when it creates
        /// a fresh instance of the concrete type through Activator.
        /// </summary>
        public ilUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores the form code and flags and resets FrmIsReadOnly to false. The parameterless
        /// constructor leaves both strings empty.
        /// </summary>
        public ilUserControl(string aFrmCode, string aFlagsStr)
        {
            InitializeComponent();
            fFrmCode = aFrmCode;
            fFlagsStr = aFlagsStr;
            FrmIsReadOnly = false;
        }
        /// <summary>
        /// Hands the whole control to ilLIB.ExportFormControls with no third argument. Subclasses
        /// can override this to export something else.
        /// </summary>
        public virtual void ExportFormToXLS(string XLSFilename)
        { 
            ilLIB.ExportFormControls(XLSFilename, this, null);
        }
        public Form AssociatedForm
        {
            get { return fAssociatedForm; }
            set { fAssociatedForm = value; }
        }
        /// <summary>
        /// Returns Guid.Empty when there is no associated form; otherwise returns the form's own
        /// operation id.
        /// </summary>
        public virtual Guid OperationId
        {
            get { return AssociatedForm == null ? Guid.Empty : ((ilFormInterface)AssociatedForm).OperationId; }
        }
        public virtual string FrmCode
        {
            get { return fFrmCode; }
            set { fFrmCode = value; }
        }
        public System.Data.DataSet FrmDataSet
        {
            get { return fFrmDataSet; }
            set { fFrmDataSet = value; }
        }
        public bool FrmIsReadOnly {get;set;}
        public string RsrcAuxContainers { get; set; }
        /// <summary>
        /// DataTableCollection's indexer returns null for an unknown name; that case is passed to
        /// ilLIB.ThrowExceptionSNH. A null FrmDataSet fails before that, on the indexer itself.
        /// </summary>
        public DataTable GetTable(string aTableName)
        {
            DataTable Resp = FrmDataSet.Tables[aTableName];
            if (Resp == null) ilLIB.ThrowExceptionSNH(String.Format("Table {0} not found", aTableName));
            return Resp;
        }
        /// <summary>
        /// The relation is named "Child_Parent". For example ("Orders","Id","Lines","OrderId")
        /// gives "Lines_Orders". The name is returned even when nothing is added, which happens
        /// when the relation already exists or both tables are the same, so callers can always use
        /// it as a DataMember. Repeated calls are harmless.
        /// </summary>
        public string AddRelationship(string aParentTableName, string aParentIdField, string aTableName, string aRefIdField)
        {
            string Resp = string.Format("{0}_{1}", aTableName, aParentTableName);
            // The existence check comes first so a second call with the same tables does not throw
            // on a duplicate relation name.
            if (FrmDataSet.Relations[Resp] == null)
                if (aParentTableName != aTableName) FrmDataSet.Relations.Add(Resp, new DataColumn[] { FrmDataSet.Tables[aParentTableName].Columns[aParentIdField] }, new DataColumn[] { FrmDataSet.Tables[aTableName].Columns[aRefIdField] });
            return Resp;
        }
        /// <summary>
        /// Keeps at most one checked row in a column. Once the box turns on, it posts the pending
        /// edit, clears every data row to ValueUnchecked, and then sets only the focused row to
        /// ValueChecked. Doing the clear after the set would uncheck the row the user just picked.
        /// </summary>
        private void OneCheckBoxInGridOnly(ColumnView aGV, CheckEdit aCheckEdit, string aFieldName)
        {
            if (aCheckEdit.Checked)
            {
                // Posts the editor value first so the focused row is committed before the loop
                // overwrites values in the same column.
                aGV.UpdateCurrentRow();
                GridColumn gc = aGV.Columns[aFieldName];
                for (int i = 0; i < aGV.DataRowCount; i++)
                    aGV.SetRowCellValue(i, gc, aCheckEdit.Properties.ValueUnchecked);
                aGV.SetFocusedRowCellValue(gc, aCheckEdit.Properties.ValueChecked);
            }
        }
        /// <summary>
        /// In a vertical grid the records run across and the field is a row, so FocusedRow picks
        /// the field and the loop walks record indexes 0 to RecordCount-1.
        /// </summary>
        private void OneCheckBoxInGridOnly(VGridControl aVG, CheckEdit aCheckEdit, string aFieldName)
        {
            if (aCheckEdit.Checked)
            {
                aVG.UpdateFocusedRecord();
                // Every record, the focused one included, is cleared here; the focused record is
                // set back to checked just after.
                for (int i = 0; i < aVG.RecordCount; i++)
                    aVG.SetCellValue(aVG.FocusedRow, i, aCheckEdit.Properties.ValueUnchecked);
                aVG.SetCellValue(aVG.FocusedRow, aVG.FocusedRecord, aCheckEdit.Properties.ValueChecked);
            }
        }
        /// <summary>
        /// The field name in Properties.Tag is set by CreateRepositoryItem's OneCheckedOnly branch.
        /// While editing in place, the editor's Parent is the grid control, which tells this
        /// handler which overload to call. An empty or missing Tag does nothing.
        /// </summary>
        private void ri_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender is CheckEdit)) return;
            CheckEdit aCheckEdit = sender as CheckEdit;
            if (aCheckEdit != null && aCheckEdit.Properties != null && aCheckEdit.Properties.Tag != null && aCheckEdit.Properties.Tag.ToString() != "")
                if (aCheckEdit.Parent is GridControl)
                {
                    GridControl gc = aCheckEdit.Parent as GridControl;
                    // Only the first view of the grid control is updated; any other views are left
                    // as they are.
                    if (gc.Views.Count > 0 && gc.Views[0] is ColumnView)
                        OneCheckBoxInGridOnly(gc.Views[0] as ColumnView, aCheckEdit, aCheckEdit.Properties.Tag.ToString());
                }
                else if (aCheckEdit.Parent is VGridControl)
                {
                    VGridControl vg = aCheckEdit.Parent as VGridControl;
                    OneCheckBoxInGridOnly(vg, aCheckEdit, aCheckEdit.Properties.Tag.ToString());
                }
        }
        /// <summary>
        /// BESpec has the form "Table/KeyField/Display". Display may be a bracketed list, of which
        /// only the first name is used. For "Items/Id/[Name,Code]" and value 5, the filter is "Id =
        /// 5" and the text shown is that row's Name. Text is shown only when exactly one row
        /// matches and the value is not null; otherwise the text stays empty.
        /// </summary>
        public virtual void ButtonEditCustomDisplayText(object sender, string BESpec, CustomDisplayTextEventArgs e)
        {
            //Προεπιλογή displaytext το empty string
            e.DisplayText = "";

            if (FrmDataSet != null && !ilLIB.IsNull(e.Value))
            {
                // SelSpec is a working copy that each StrUpToToken call shortens, so the three
                // calls read the three parts in order.
                string SelSpec = BESpec;
                DataTable dt = GetTable(ilStandardLIB.StrUpToToken(ref SelSpec, "/"));
                //Στο tag υπάρχει ας το πούμε "MasterKeyField/MKFValue/LUSpec"
                DataRow[] dr = dt.Select(String.Format("{0} = {1}", ilStandardLIB.StrUpToToken(ref SelSpec, "/"), e.Value));
                // Only the third part is kept; anything after another "/" is dropped.
                SelSpec = ilStandardLIB.StrUpToToken(ref SelSpec, "/");
                // Drops the first and last characters, which are the brackets, and keeps the text
                // up to the first comma. "[Name,Code]" becomes "Name".
                if (SelSpec != "" && SelSpec[0] == '[')
                {
                    SelSpec = SelSpec.Remove(0, 1);
                    SelSpec = SelSpec.Remove(SelSpec.Length - 1);
                    SelSpec = ilStandardLIB.StrUpToToken(ref SelSpec, ",");
                }
                // With zero or several matches, or a null display field, the empty default set
                // above stays.
                if (dr.Length == 1 && !ilLIB.IsNull(dr[0][SelSpec])) e.DisplayText = dr[0][SelSpec].ToString();
            }
        }
        /// <summary>
        /// Takes the spec from the repository item's Tag or, for a standalone editor, from
        /// Properties.Tag. With no spec, DisplayText is left exactly as the editor set it.
        /// </summary>
        private void ri_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            string BESpec = "";

            if (sender is RepositoryItemButtonEdit && ((RepositoryItemButtonEdit)sender).Tag != null)
                BESpec = ((RepositoryItemButtonEdit)sender).Tag.ToString();
            else if (sender is ButtonEdit && ((ButtonEdit)sender).Properties.Tag != null)
                BESpec = ((ButtonEdit)sender).Properties.Tag.ToString();
            // Gives the associated form the first chance to format the text, so a form can replace
            // the default lookup from ButtonEditCustomDisplayText.
            if (BESpec != "")
              if (AssociatedForm == null)
                ButtonEditCustomDisplayText(sender, BESpec, e);
              else
                ((ilFormInterface)AssociatedForm).ButtonEditCustomDisplayText(sender, BESpec, e);
        }
        /// <summary>
        /// Writes a picked value back to the cell that hosts the button edit. In a grid view it
        /// adds a new row when no data row is focused, for example while on the new-item row. In a
        /// vertical grid it writes both to the editor and to the focused cell.
        /// </summary>
        public void SetButtonEditValue(ButtonEdit sender, string Val)
        {
            if (sender.Parent is GridControl && ((GridControl)sender.Parent).MainView is GridView)
            {
                GridView gv = (GridView)((GridControl)sender.Parent).MainView;
                // The SetRowCellValue line below runs whether or not a row was added; only
                // AddNewRow depends on the condition. The value goes to the focused column of the
                // focused row.
                if (gv.GetFocusedDataRow() == null) gv.AddNewRow();
                    gv.SetRowCellValue(gv.FocusedRowHandle, gv.FocusedColumn, Val);
            }
                else if (sender.Parent is VGridControl)
            {
                //Θα πρέπει να υπάρχει κατι καλύτερο
                sender.EditValue = Val;
                // The vertical-grid branch sets EditValue as well as the cell, so the open editor
                // shows the new value at once.
                VGridControl vg = (VGridControl)sender.Parent;
                vg.SetCellValue(vg.FocusedRow, vg.FocusedRecord, Val);
            }
        }
        /// <summary>
        /// BESpec has the form "Table/KeyField/DisplayField/Caption". A dialog listing the table's
        /// rows is opened, and on OK its Res value is written back through SetButtonEditValue. The
        /// dialog is disposed whether or not OK was pressed.
        /// </summary>
        public virtual void ButtonEditClick(ButtonEdit sender, string BESpec, EventArgs e)
        {
            if (FrmDataSet == null) return;
            //Στο tag υπάρχει ας το πούμε "LUTableName/LUKeyFld/LUDispFld/Caption"
            string SelSpec = BESpec;
            // An unknown table name returns silently; GetTable would throw instead.
            DataTable MstDT = FrmDataSet.Tables[ilStandardLIB.StrUpToToken(ref SelSpec, "/")];
            if (MstDT == null) return;
            string LUKeyFld = ilStandardLIB.StrUpToToken(ref SelSpec, "/");
            string LUDispFld = ilStandardLIB.StrUpToToken(ref SelSpec, "/");
            // What remains after the three fields is the dialog caption; an empty remainder falls
            // back to the Greek word for "Selection".
            if (SelSpec == "") SelSpec = "Επιλογή";
            // The selection's name is the table name plus "Sel", for example "ItemsSel".
            ilSelFromDT asf = new ilSelFromDT(OperationId, MstDT, String.Format("{0}Sel", MstDT.TableName), LUDispFld, LUKeyFld, SelSpec, null, "");
            // Nothing is written back on Cancel or on any result other than OK.
            if (asf.ShowDialog() == DialogResult.OK)
                SetButtonEditValue(sender, asf.Res);
            asf.Dispose();
        }
        /// <summary>
        /// Runs only for a ButtonEdit whose Properties.Tag holds a spec, which is the case for
        /// editors built in CreateRepositoryItem's BE branch. The associated form, when present,
        /// takes the click instead of ButtonEditClick.
        /// </summary>
        private void ri_Click(object sender, EventArgs e)
        {
            if (sender is ButtonEdit && ((ButtonEdit)sender).Properties.Tag != null)
            {
                if (AssociatedForm == null)
                    ButtonEditClick((ButtonEdit)sender, ((ButtonEdit)sender).Properties.Tag.ToString(), e);
                else
                    ((ilFormInterface)AssociatedForm).ButtonEditClick((ButtonEdit)sender, ((ButtonEdit)sender).Properties.Tag.ToString(), e);
            }
        }
        /// <summary>
        /// Finds the DataTable behind the row, then checks it: a null in a column whose DataColumn
        /// disallows nulls makes the row invalid and marks that column. A valid row in which every
        /// visible cell is null is discarded instead of saved.
        /// </summary>
        private void gv_ValidateRow(object sender, ValidateRowEventArgs e)
        {
            ColumnView gv = sender as ColumnView;
            DataTable dttr = null;
            // With no DataMember, the grid is bound straight to a DataTable or a DataView, and the
            // table comes from that source.
            if (string.IsNullOrEmpty(gv.GridControl.DataMember))
            {
                if (gv.GridControl.DataSource is DataTable) 
                    dttr = gv.GridControl.DataSource as DataTable;
                else if (gv.GridControl.DataSource is DataView)
                    dttr = (gv.GridControl.DataSource as DataView).Table;
            }
            else if (FrmDataSet != null)
            {
                string tbname = gv.GridControl.DataMember;
                // Drops everything up to the first dot, which must be after the first character,
                // so "Orders.Lines_Orders" becomes "Lines_Orders".
                if (tbname.IndexOf(".") > 0) tbname = tbname.Remove(0, tbname.IndexOf(".") + 1);
                // Cuts at the first underscore, which turns a relation name built by
                // AddRelationship back into the child table: "Lines_Orders" gives "Lines". A table
                // whose name itself has an underscore resolves to the part before it.
                dttr = FrmDataSet.Tables[ilStandardLIB.StrUpToToken(ref tbname, "_")];
            }
            if (dttr != null)
            {
                bool IsRd = false;
                // Each column is checked for required values, but only visible columns count
                // toward whether the row has any data.
                for (int i = 0; i < gv.Columns.Count; i++)
                {
                    bool IsN = gv.GetRowCellValue(e.RowHandle, gv.Columns[i]) is DBNull;
                    // IsRd becomes true as soon as one visible cell holds a non-DBNull value.
                    if (gv.Columns[i].Visible) IsRd = IsRd || !IsN;
                    // The rule comes from the DataTable's AllowDBNull, so a view column must have
                    // a matching DataColumn of the same field name.
                    if (IsN && !dttr.Columns[gv.Columns[i].FieldName].AllowDBNull)
                    {
                        e.Valid = false;
                        gv.SetColumnError(gv.Columns[i], "Δεν έχει δοθεί τιμή");
                    }
                }
                // An all-empty row, as left by touching the new-item row and moving off, is
                // cancelled so it is not added to the table.
                if (e.Valid && !IsRd)
                {
                    gv.CancelUpdateCurrentRow();
                }
            }
        }
        /// <summary>
        /// Shows the error message instead of throwing when validation fails. The text comes from
        /// the "MissingData" string resource, followed by a line break.
        /// </summary>
        private void gv_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            e.ExceptionMode = ExceptionMode.DisplayError;
            e.ErrorText = ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("MissingData") + "\r\n";
        }
        private void gc_EmbeddedNavigator_ButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {
        }
        /// <summary>
        /// Releases the filtered lookup view once the cell editor closes.
        /// </summary>
        private void aGridView_HiddenEditor(object sender, EventArgs e)
        {
            if (clone != null)
            {
                clone.Dispose();
                clone = null;
            }
        }
        /// <summary>
        /// When a cell's lookup editor opens over a DataTable that has an IsActive column, its list
        /// is swapped for a DataView filtered to "IsActive = 1", so inactive rows cannot be picked.
        /// The view is kept in clone and released on the next show or hide.
        /// </summary>
        private void aGridView_ShownEditor(object sender, EventArgs e)
        {
            if (clone != null)
            {
                clone.Dispose();
                clone = null;
            }
            //Κάποια LookUp τύπου τέλους ζωής ή αποθηκευτικού χώρου μπορεί να μην πρέπει να εμφανίζονται στην επιλογή όταν επιλέγεται κανονικά.
            GridView aGridView = sender as GridView;
            // Only LookUpEdit editors bound straight to a DataTable are filtered; other editors
            // and other sources are left as they are.
            if (aGridView.ActiveEditor is LookUpEdit)
            {
                LookUpEdit aLU = (LookUpEdit)aGridView.ActiveEditor;
                if (aLU.Properties.DataSource is DataTable)
                {
                    DataTable dt = aLU.Properties.DataSource as DataTable;
                    string cn = "IsActive";
                    // The filter needs the column to exist; without it the original table stays
                    // the data source.
                    if (dt.Columns[cn] != null)
                    {
                        // The DataView wraps the same DataTable, so no rows are copied; only the
                        // filter changes what the drop-down lists.
                        clone = new DataView(dt);
                        clone.RowFilter = String.Format("{0} = 1"
                                            , cn);
                        aLU.Properties.DataSource = clone;
                    }
                }
            }
        }
        /// <summary>
        /// Gives read-only columns the main form's default background. Nothing changes when
        /// ilLIB.MainForm is null. SetupGrid attaches this handler only to grids that are not
        /// marked IsReadOnly.
        /// </summary>
        private void GridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            GridView view = sender as GridView;
            // Φόντο για R/O πεδία
            if (e.Column.ReadOnly)
            {
                if (ilLIB.MainForm != null) e.Appearance.BackColor = ilLIB.MainFrmIntfc.DefAppearance.BackColor;
            }
        }
        /// <summary>
        /// On grids without editing, a click on a memo cell shows its full text in a message box.
        /// SetupGrid attaches this handler when the grid is IsReadOnly or FrmIsReadOnly is set.
        /// </summary>
        private void aGridView_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (e.Column.ColumnEdit is RepositoryItemMemoExEdit) XtraMessageBox.Show(e.CellValue.ToString());
        }
        /// <summary>
        /// Picks an editor from the column's spec, checking in order: IsText=1 gives a memo editor;
        /// aSpec or an LU token gives a lookup; a BE token gives a button edit; a PIC token gives a
        /// picture edit. Otherwise the column's DataType decides. Any type not handled below, such
        /// as Decimal or Guid, returns null, and the caller keeps its default editor. Every call
        /// builds a new item, which the caller must add to its RepositoryItems.
        /// </summary>
        public RepositoryItem CreateRepositoryItem(DataTable dt, string aFieldName, string aSpec)
        {
            string LUSpec = "";
            RepositoryItem aRI = null;

            //Αν το πεδίο έχει tag IsText=1 τότε θα είναι RepositoryItemMemoExEdit
            if (ilLIB.ReadToken("IsText", ilLIB.ColSpec(dt, aFieldName), ";") == "1")
            {
                RepositoryItemMemoExEdit textedit = new RepositoryItemMemoExEdit();
                aRI = textedit;
                //Αν το πεδίο έχει tag LU=aSpec(Tablename/ReferenceFld/DisplayFld) για να είναι RepositoryItemLookUpEdit
            }
            else if (((LUSpec = aSpec) != "") || ((LUSpec = ilLIB.ReadToken("LU", ilLIB.ColSpec(dt, aFieldName), ";")) != ""))
            {
                // LUSpec takes aSpec when that is non-empty, and only otherwise the LU token from
                // the column spec, so a spec from the caller overrides the column's own. Its form
                // is "Table/ValueField/DisplayField/[Col1,Col2]".
                RepositoryItemLookUpEdit luedit = new RepositoryItemLookUpEdit();
                // The lookup table comes through GetTable, so an unknown name throws instead of
                // giving an empty list.
                string ltbname = ilStandardLIB.StrUpToToken(ref LUSpec, "/");
                DataTable LUTbl = GetTable(ltbname);
                luedit.DataSource = LUTbl;
                luedit.ValueMember = ilStandardLIB.StrUpToToken(ref LUSpec, "/");
                luedit.DisplayMember = ilStandardLIB.StrUpToToken(ref LUSpec, "/");
                //Αν δεν υπάρχει τρίτο όρισμα στο LU ενεργοποίησε το populate columns
                if (LUSpec == "") luedit.PopulateColumns();
                    else //διαφορετικά δημιούργησε τις στήλες με βάση το LU
                    {
                        // With no fourth part, the columns are generated from the data source.
                        // Otherwise brackets, if present, are stripped and each comma-separated
                        // name becomes a column: "[Name, Code]" gives the columns Name and Code.
                        if (LUSpec[0] == '[')
                        {
                            LUSpec = LUSpec.Remove(0,1).Trim();
                            LUSpec = LUSpec.Remove(LUSpec.Length - 1,1).Trim();
                        }
                        while (LUSpec != "")
                        {
                            string ColSpec = ilStandardLIB.StrUpToToken(ref LUSpec, ",").Trim();
                            luedit.Columns.Add(new LookUpColumnInfo(ColSpec));
                        }
                    }
                //Και για κάθε στήλη γύρισε σε visible false αν βγει NV ή αν είναι ένα από τα Id, GID, ParentGID, IsActive
                //+ όρισε captions για όσες στήλες καθοριστούν
                string IgnoreCols = ";Id;GID;ParentGID;IsActive;";
                // Every lookup column that is visible and exists in the lookup table is hidden
                // when its spec says NV or its name is one of Id, GID, ParentGID or IsActive. The
                // name is matched whole, ignoring case, between semicolons. A visible column that
                // is not hidden takes its FN caption when one exists.
                for (int i = 0; i < luedit.Columns.Count; i++)
                {
                    if (!luedit.Columns[i].Visible || LUTbl.Columns[luedit.Columns[i].FieldName] == null) continue;
                    LUSpec = ilLIB.ColSpec(LUTbl, luedit.Columns[i].FieldName);
                    if (ilLIB.IsNV(ilLIB.ReadToken("NV", LUSpec, ";")) || IgnoreCols.IndexOf(";" + luedit.Columns[i].FieldName + ";", StringComparison.OrdinalIgnoreCase) >= 0)
                        luedit.Columns[i].Visible = false;
                    else
                    {
                        LUSpec = ilLIB.ReadToken("FN", LUSpec, ";");
                        if (LUSpec != "") luedit.Columns[i].Caption = LUSpec;
                    }
                }
                luedit.AllowNullInput = DefaultBoolean.True;
                aRI = luedit;
                //Αν το πεδίο έχει tag=BE για να είναι RepositoryItemButtonEdit
            }
            else if ((LUSpec = ilLIB.ReadToken("BE", ilLIB.ColSpec(dt, aFieldName), ";")) != "")
            {
                // The spec is kept in Tag and read back on click and on display, so the text
                // editor is hidden and the cell shows only what ri_CustomDisplayText produces.
                RepositoryItemButtonEdit beedit = new RepositoryItemButtonEdit();
                beedit.TextEditStyle = TextEditStyles.HideTextEditor;
                beedit.Tag = LUSpec;
                beedit.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
                beedit.Click += ri_Click;
                beedit.CustomDisplayText += ri_CustomDisplayText;
                aRI = beedit;
                //Αν το πεδίο έχει tag=PIC για να είναι RepositoryItemPictureEdit
            }
            else if ((LUSpec = ilLIB.ReadToken("PIC", ilLIB.ColSpec(dt, aFieldName), ";")) != "")
            {
                // Any non-empty PIC value selects this editor; the value itself is not used.
                RepositoryItemPictureEdit picEdit = new RepositoryItemPictureEdit();
                picEdit.AutoHeight = true;
                picEdit.PictureAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                picEdit.SizeMode = PictureSizeMode.Zoom;
                aRI = picEdit;
            }
            else
            {
                Type ColumnType = dt.Columns[aFieldName].DataType;
                string DFrmt = ilLIB.ReadToken("FRMT", ilLIB.ColSpec(dt, aFieldName), ";");
                if (ColumnType == System.Type.GetType("System.Double"))
                {
                    RepositoryItemTextEdit rFldEdit = new RepositoryItemTextEdit();
                    rFldEdit.DisplayFormat.FormatType = FormatType.Numeric;
                    if (DFrmt == "")
                        rFldEdit.DisplayFormat.FormatString = "n2";
                    else
                        rFldEdit.DisplayFormat.FormatString = DFrmt;
                    rFldEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
                    rFldEdit.Mask.EditMask = "f";
                    aRI = rFldEdit;
                }
                else if ((ColumnType == System.Type.GetType("System.Int16")) || (ColumnType == System.Type.GetType("System.Int32")) || (ColumnType == System.Type.GetType("System.Int64")))
                {
                    // Int16, Int32 and Int64 all get whole-number display and mask "d". Double,
                    // above, uses "n2" unless the spec gives FRMT, with mask "f".
                    RepositoryItemTextEdit rFldEdit = new RepositoryItemTextEdit();
                    rFldEdit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    rFldEdit.DisplayFormat.FormatString = "d";
                    rFldEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
                    rFldEdit.Mask.EditMask = "d";
                    aRI = rFldEdit;
                }
                else if (ColumnType == System.Type.GetType("System.DateTime"))
                {
                    RepositoryItemDateEdit dtFldEdit = new RepositoryItemDateEdit();
                    dtFldEdit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                    if (DFrmt != "") dtFldEdit.DisplayFormat.FormatString = DFrmt;
                    aRI = dtFldEdit;
                }
                else if (ColumnType == System.Type.GetType("System.String"))
                {
                    // Strings take the column's MaxLength. When the spec has a RegEx token, the
                    // regex mask is used for input only, with no placeholders, and the stored text
                    // is shown as-is.
                    RepositoryItemTextEdit sFldEdit = new RepositoryItemTextEdit();
                    // ADO.NET reports -1 here for a column with no length limit.
                    sFldEdit.MaxLength = dt.Columns[aFieldName].MaxLength;
                    DFrmt = ilLIB.ReadToken("RegEx", ilLIB.ColSpec(dt, aFieldName), ";");
                    if (DFrmt != "")
                    {
                        sFldEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                        sFldEdit.Mask.EditMask = DFrmt;
                        sFldEdit.Mask.UseMaskAsDisplayFormat = false;
                        sFldEdit.Mask.ShowPlaceHolders = false;
                    }
                    aRI = sFldEdit;
                }
                else if (ColumnType == System.Type.GetType("System.Boolean"))
                {
                    // With OneCheckedOnly=1, the check editor carries its field name in Tag and
                    // hooks ri_CheckedChanged, which clears that field in all other rows when one
                    // row is checked.
                    RepositoryItemCheckEdit bFldEdit = new RepositoryItemCheckEdit();
                    if (ilLIB.ReadToken("OneCheckedOnly", ilLIB.ColSpec(dt, aFieldName), ";") == "1")
                    {
                        bFldEdit.CheckedChanged += ri_CheckedChanged;
                        bFldEdit.Tag = aFieldName;
                    }
                    aRI = bFldEdit;
                }
            }
            return aRI;
        }
        /// <summary>
        /// Binds a vertical grid to a DataTable or DataView, then shows, captions and gives editors
        /// to its rows from Flag and the column specs. Flag can also group rows into categories,
        /// lock rows, choose a single- or multi-record layout and set the header width. A null or
        /// any other source returns with the grid unchanged.
        /// </summary>
        public void SetupVerticalGrid(VGridControl aVG, object aDataObject, string Flag)
        {
            if (aDataObject == null) return;
            DataTable dt;
            if (aDataObject is DataTable)
            {
                dt = (DataTable)aDataObject;
                ilUIUtils.AssignDataSource(aVG, dt);
            }
            else if (aDataObject is DataView)
            {
                ilUIUtils.AssignDataSource(aVG, aDataObject);
                dt = (aDataObject as DataView).Table;
            }
            else return;
            // Flag keys read here: FieldsToShow, FieldsToHide, ShowXFields, ShowStandardFields,
            // ReadOnlyCols, IsReadOnly, Multirecord, RowHeaderWidth and per-field FN_<field>
            // captions.
            aVG.ShowButtonMode = ShowButtonModeEnum.Default;
            #region Variables τύπου flag
            string FieldsToShow = ilLIB.ReadToken("FieldsToShow", Flag, ";");
            string FieldsToHide = ilLIB.ReadToken("FieldsToHide", Flag, ";");
            // Wrapping in commas allows a whole-name match. For example ",Name," does not hit
            // "FullName". FieldsToShow drops its brackets as in SetupGridColumns.
            if (FieldsToHide != "") FieldsToHide = "," + FieldsToHide + ",";
            // Unlike FieldsToHide, FieldsToShow is trimmed of every leading and trailing bracket
            // before the commas are added.
            if (FieldsToShow != "") FieldsToShow = "," + FieldsToShow.Trim('[', ']') + ",";
            bool ShowXFields = ilLIB.ReadToken("ShowXFields", Flag, ";") == "1";
            bool ShowStdFields = ilLIB.ReadToken("ShowStandardFields", Flag, ";") == "1";
            // True when Flag is empty or asks for no particular fields. Every field except Id and
            // the FieldsToHide names is then shown.
            bool bAllFldsStd = (Flag == "") || (FieldsToShow == "" && !ShowXFields && !ShowStdFields);
            #endregion
            List<string> VGCats = new List<string>();
            CategoryRow lastCat = null;
            // Only visible top-level editor rows are handled, so rows already placed under a
            // category keep their setup.
            for (int i = 0; i < aVG.Rows.Count; i++)
                if (aVG.Rows[i].Visible && aVG.Rows[i].ParentRow == null && aVG.Rows[i] is EditorRow)
                {
                    EditorRow anEditorRow = (EditorRow)aVG.Rows[i];
                    string fn = anEditorRow.Properties.FieldName;
                    // Id and FieldsToHide names always lose. Otherwise a row shows in all-fields
                    // mode, or when it is an xFld-prefixed field with ShowXFields=1, a field
                    // without that prefix with ShowStandardFields=1, or a name in FieldsToShow.
                    // With only ShowXFields=1, "xFldColor" shows and "Name" does not.
                    anEditorRow.Visible = (fn != "Id") && (FieldsToHide.IndexOf("," + fn + ",", 0, StringComparison.OrdinalIgnoreCase) < 0) &&
                                            (bAllFldsStd ||
                                              (ShowXFields && (fn.IndexOf("xFld") == 0)) ||
                                              (ShowStdFields && (fn.IndexOf("xFld") != 0)) ||
                                              (FieldsToShow.IndexOf("," + fn + ",", 0, StringComparison.OrdinalIgnoreCase) >= 0));
                    if (anEditorRow.Visible)
                    {
                        string lusp = "";
                        string colspec = ilLIB.ColSpec(dt, fn);
                        // An NV mark in the column spec hides the row even after the Flag checks
                        // passed. The FN caption, the LU spec and the VGC category are read only
                        // for rows that stay visible.
                        if (ilLIB.IsNV(ilLIB.ReadToken("NV", colspec, ";")))
                              anEditorRow.Visible = false;
                        else
                        {
                            //FN: Field Name
                            string fcspc = ilLIB.ReadToken("FN", colspec, ";");
                            if (fcspc != "") anEditorRow.Properties.Caption = fcspc;

                            lusp = ilLIB.ReadToken("LU", colspec, ";");
                            //VGC: Vertical Grid Category (collects VGs that have this Category)
                            fcspc = ilLIB.ReadToken("VGC", colspec, ";");
                            if (fcspc != "") VGCats.Add(fcspc);
                        }
                        //RO: Read Only (in VGview) as in LU lists
                        if (ilLIB.ReadToken("RO", colspec, ";") == "1") anEditorRow.Properties.ReadOnly = true;
                        // Only rows without an editor get one. An FN_<field> caption in Flag is
                        // applied after the spec's FN, so here the form's caption wins.
                        if (anEditorRow.Visible && (anEditorRow.Properties.RowEdit == null))
                        {
                            string fcspc = ilLIB.ReadToken("FN_" + fn, Flag, ";");
                            if (fcspc != "") anEditorRow.Properties.Caption = fcspc;
                            // The LU spec read from the column is passed as aSpec, so it takes the
                            // lookup branch in CreateRepositoryItem.
                            RepositoryItem ri = CreateRepositoryItem(dt, fn, lusp);
                            if (ri != null)
                            {
                                aVG.RepositoryItems.Add(ri);
                                anEditorRow.Properties.RowEdit = ri;
                                if (ri is RepositoryItemButtonEdit)
                                    anEditorRow.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
                                else if(ri is RepositoryItemPictureEdit)
                                    anEditorRow.OptionsRow.AllowSize = true;
                            }
                        }
                    }
                }
            // Category values are sorted as strings and the text after the first "/" becomes the
            // caption: "1/General" and "2/Prices" show as "General" then "Prices". As strings,
            // "10/X" sorts before "2/Y". A value with no "/" is used whole as the caption.
            VGCats.Sort();
            lastCat = null;
            for (int i = 0; i < VGCats.Count; i++)
            {
                string acat = VGCats[i].Remove(0, VGCats[i].IndexOf("/") + 1);
                // Entries in a row with the same caption reuse the category row just added, so one
                // category collects them all.
                if ((lastCat == null) || (acat != lastCat.Properties.Caption))
                {
                    int cix = aVG.Rows.Add(new CategoryRow(acat));
                    lastCat = (CategoryRow)aVG.Rows[cix];
                }
                if (lastCat != null)
                {
                    // Moves every top-level row whose VGC equals this exact entry under the
                    // category. Setting r to -1 restarts the scan because MoveRow changes the Rows
                    // collection; moved rows are no longer top-level and are not found again.
                    // Duplicate entries from several fields therefore find nothing on their later
                    // passes.
                    for (int r = 0; r < aVG.Rows.Count; r++)
                        if (aVG.Rows[r].Visible && aVG.Rows[r].ParentRow == null && aVG.Rows[r] is EditorRow)
                        {
                            EditorRow anEditorRow = (EditorRow)aVG.Rows[r];
                            string colspec = ilLIB.ColSpec(dt, anEditorRow.Properties.FieldName);
                            if (ilLIB.ReadToken("VGC", colspec, ";") == VGCats[i])
                            {
                                aVG.MoveRow(anEditorRow, lastCat, false);
                                r = -1;
                            }
                        }
                }
            }
            // ReadOnlyCols is a comma list. Each name goes through ilLIB.GetColName and is then
            // looked up as "row"+name; names with no such row are skipped.
            string ROCols = ilLIB.ReadToken("ReadOnlyCols", Flag, ";");
            while (ROCols != "")
            {
                string aRow = ilLIB.GetColName(ilStandardLIB.StrUpToToken(ref ROCols, ","));
                if (aVG.Rows["row" + aRow] != null) aVG.Rows["row" + aRow].Properties.ReadOnly = true;
            }
            
            // IsReadOnly=1 turns off editing for the whole grid, on top of any read-only rows set
            // above.
            bool IsRO = ilLIB.ReadToken("IsReadOnly", Flag, ";") == "1";
            if (IsRO) aVG.OptionsBehavior.Editable = false;
            if (ilLIB.ReadToken("Multirecord", Flag, ";") == "1")
                aVG.LayoutStyle = LayoutViewStyle.MultiRecordView;
            else
                aVG.LayoutStyle = LayoutViewStyle.SingleRecordView;

            // BestFit runs after rows are hidden and moved, so widths fit what is actually shown.
            aVG.BestFit();
            if (aVG.Rows.Count > 0) aVG.FocusedRow = aVG.Rows[0];
            // RowHeaderWidth is only set when the token exists, and its value goes through
            // Convert.ToInt32, so a non-numeric value throws FormatException.
            if (ilLIB.TokenExists("RowHeaderWidth", Flag, ";"))
                aVG.RowHeaderWidth = Convert.ToInt32(ilLIB.ReadToken("RowHeaderWidth", Flag, ";"));
        }
        /// <summary>
        /// Adds a Sum group summary and footer summary for the columns listed in SpecStr, plus
        /// every visible column whose spec has COLSUM=1. Only Double columns are summed. Columns
        /// are matched by name against both the DataTable and the view.
        /// </summary>
        private void SetupGridColumnAggregates(GridView aGridView, string SpecStr, object aDataObject)
        {
            DataTable dt;
            if (aDataObject is DataTable)
                dt = (DataTable)aDataObject;
            else if (aDataObject is DataView)
                dt = (aDataObject as DataView).Table;
            else return;
            //SpecStr=Field1,Field2, ....
            //όπου το field1 κλπ είναι "αθροίσιμα"
            //επίσης αθροίσηση θα γίνει αν έχει tag σε colspec COLSUM=1
            string remSpec = SpecStr;
            // Appends COLSUM columns after the explicit list. With an empty SpecStr and a COLSUM
            // Amount column, this yields ",Amount", whose leading comma is removed below.
            for (int i = 0; i < aGridView.Columns.Count; i++)
            {
                GridColumn gc = aGridView.Columns[i];
                if (!gc.Visible || dt.Columns[gc.FieldName] == null) continue;
                if (ilLIB.ReadToken("COLSUM", ilLIB.ColSpec(dt, gc.FieldName), ";") == "1")
                    remSpec += "," + gc.FieldName;
            }
            // With nothing to sum, the footer stays as it was.
            if (remSpec == "") return;
            if (remSpec[0] == ',') remSpec = remSpec.Remove(0, 1);
            while (remSpec != "")
            {
                string acol = ilStandardLIB.StrUpToToken(ref remSpec, ",");
                if (acol == "") continue;
                DataColumn dc = dt.Columns[acol];
                // Only Double columns are summed. A name not found in the table passes here and
                // is skipped below when the view has no column of that name.
                if ((dc != null) && (dc.DataType != System.Type.GetType("System.Double"))) continue;
                GridColumn gc = aGridView.Columns[acol];
                if (gc == null) continue;
                // The column's own display format is reused, defaulting to "n2", so "n2" becomes
                // "{0:n2}" for both summaries.
                string colfrmt = gc.DisplayFormat.FormatString;
                if (colfrmt == "") colfrmt = "n2";
                colfrmt = "{0:" + colfrmt + "}";

                // The group summary is shown in the group footer under the same column it sums.
                GridGroupSummaryItem forInGC = new GridGroupSummaryItem();
                forInGC.FieldName = acol;
                forInGC.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                forInGC.DisplayFormat = colfrmt;
                forInGC.ShowInGroupColumnFooter = aGridView.Columns[acol];
                aGridView.GroupSummary.Add(forInGC);

                gc.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                gc.SummaryItem.DisplayFormat = colfrmt;
            }
            // The footer is turned on once the list is non-empty, even if every name in it was
            // skipped.
            aGridView.OptionsView.ShowFooter = true;
        }
        /// <summary>
        /// Sets visibility, captions, editors and read-only state for each column of a grid view.
        /// It works only when the view's DataSource is a DataView; with any other source nothing
        /// changes.
        /// </summary>
        public void SetupGridColumns(GridView aGridView, string Flag)
        {
            DataTable dt = null;
            // The DataView's underlying table supplies the column specs and data types.
            if (aGridView.DataSource is DataView) dt = (aGridView.DataSource as DataView).Table;
            if (dt == null) return;
            #region Variables τύπου flag
            string FieldsToShow = ilLIB.ReadToken("FieldsToShow", Flag, ";");
            string FieldsToHide = ilLIB.ReadToken("FieldsToHide", Flag, ";");
            if (FieldsToHide != "") FieldsToHide = "," + FieldsToHide + ",";
            bool ShowXFields = ilLIB.ReadToken("ShowXFields", Flag, ";") == "1";
            bool ShowStdFields = ilLIB.ReadToken("ShowStandardFields", Flag, ";") == "1";
            bool bAllFldsStd = (Flag == "") || (FieldsToShow == "" && !ShowXFields && !ShowStdFields);
            bool IsRO = ilLIB.ReadToken("IsReadOnly", Flag, ";") == "1";
            #endregion
            // Brackets are stripped by dropping the first and last characters, then commas are
            // added at both ends for whole-name matching, as in SetupVerticalGrid.
            if (FieldsToShow != "")
            {
                if (FieldsToShow[0] == '[')
                {
                    FieldsToShow = FieldsToShow.Remove(0, 1);
                    FieldsToShow = FieldsToShow.Remove(FieldsToShow.Length - 1, 1);
                }
                FieldsToShow = "," + FieldsToShow + ",";
            }

            // Columns already hidden, or with no matching DataColumn, are left untouched,
            // including their customization-form setting.
            for (int i = 0; i < aGridView.Columns.Count; i++)
            {
                GridColumn gc = aGridView.Columns[i];
                // Visibility uses the same rule as SetupVerticalGrid: never Id or FieldsToHide
                // names; otherwise all-fields mode, xFld or non-xFld by flag, or listed in
                // FieldsToShow.
                if (!gc.Visible || dt.Columns[gc.FieldName] == null) continue;
                gc.Visible = (gc.FieldName != "Id") &&
                              (FieldsToHide.IndexOf("," + gc.FieldName + ",", 0, StringComparison.OrdinalIgnoreCase) < 0) &&
                             (bAllFldsStd ||
                               (ShowXFields && (gc.FieldName.IndexOf("xFld") == 0)) ||
                               (ShowStdFields && (gc.FieldName.IndexOf("xFld") != 0)) ||
                               (FieldsToShow.IndexOf("," + gc.FieldName + ",", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                              );
                // Hidden columns are also removed from the customization form, so the user cannot
                // bring them back there.
                if (!gc.Visible)
                {
                    gc.OptionsColumn.ShowInCustomizationForm = false;
                    continue;
                }

                // An NV mark in the column spec hides the column even when Flag would show it.
                string colspec = ilLIB.ColSpec(dt, gc.FieldName);
                if (ilLIB.IsNV(ilLIB.ReadToken("NV", colspec, ";")))
                {
                    gc.Visible = false;
                    gc.OptionsColumn.ShowInCustomizationForm = false;
                    continue;
                }

                //FN: Field Name
                string fcspc = ilLIB.ReadToken("FN", colspec, ";");
                // The spec's FN caption wins here, and the Flag's FN_<field> applies only when the
                // spec has none. This is the opposite of SetupVerticalGrid.
                if (fcspc != "") gc.Caption = fcspc;
                else
                {
                    //επανεπιβεβαίωση FN έναντι FN_FieldName από form και XFields και Std Fields
                    fcspc = ilLIB.ReadToken("FN_" + gc.FieldName, Flag, ";");
                    if (fcspc != "") gc.Caption = fcspc;
                }
                // Only columns without an editor get one; the created item is registered on the
                // GridControl so the column can use it.
                if ((gc.Visible) && (gc.ColumnEdit == null))
                {
                    RepositoryItem ri = CreateRepositoryItem(dt, gc.FieldName, "");
                    if (ri != null)
                    {
                        aGridView.GridControl.RepositoryItems.Add(ri);
                        gc.ColumnEdit = ri;
                        if (ri is RepositoryItemButtonEdit)
                            gc.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
                    }
                }
                // A column is locked when the form is read-only, the column is already ReadOnly,
                // or its spec has RO=1. It then cannot be edited or focused.
                if (FrmIsReadOnly || gc.ReadOnly || (ilLIB.ReadToken("RO", colspec, ";") == "1"))
                {
                    gc.OptionsColumn.AllowEdit = false;
                    gc.OptionsColumn.ReadOnly = true;
                    gc.OptionsColumn.AllowFocus = false;
                }
                gc.OptionsColumn.ShowInCustomizationForm = gc.Visible;
            }
        }
        /// <summary>
        /// Full grid setup from Flag. It attaches the event handlers and binds data, directly or as
        /// master-child, then sets editing options, runs SetupGridColumns, locks ReadOnlyCols, adds
        /// sums and applies master-detail and read-only settings. Handlers are added with +=, so
        /// calling this twice on one view attaches them twice.
        /// </summary>
        public void SetupGrid(GridView aGridView, object aDataSource, string Flag)
        {
            // These four handlers are attached before the FrmDataSet check below, so they stay
            // attached even when that check ends setup early.
            aGridView.ValidateRow += new ValidateRowEventHandler(gv_ValidateRow);
            aGridView.InvalidRowException += new InvalidRowExceptionEventHandler(gv_InvalidRowException);
            aGridView.ShownEditor += aGridView_ShownEditor;
            aGridView.HiddenEditor += aGridView_HiddenEditor;
            // MasterChildSpec has the form "Master/MasterKey/Child/ChildRef". For example
            // "Orders/Id/Lines/OrderId" binds the grid to Orders with DataMember "Lines_Orders",
            // so it lists the Lines rows of the current order. gv_ValidateRow later turns that
            // DataMember back into "Lines".
            string MasterChildSpec = ilLIB.ReadToken("MasterChildSpec", Flag, ";");
            if (MasterChildSpec == "")
                ilUIUtils.AssignDataSource(aGridView.GridControl, aDataSource);
            else
            {
                // Without FrmDataSet the relation cannot be built, and the rest of the setup is
                // skipped.
                if (FrmDataSet == null) return;
                string MasterTableName = ilStandardLIB.StrUpToToken(ref MasterChildSpec, "/");
                string MasterReferenceFld = ilStandardLIB.StrUpToToken(ref MasterChildSpec, "/");
                string ChildTableName = ilStandardLIB.StrUpToToken(ref MasterChildSpec, "/");
                string RefFldName = MasterChildSpec;
                // The relation must exist before DataMember names it, so AddRelationship runs
                // first.
                aGridView.GridControl.DataMember = AddRelationship(MasterTableName, MasterReferenceFld, ChildTableName, RefFldName);
                ilUIUtils.AssignDataSource(aGridView.GridControl, FrmDataSet.Tables[MasterTableName]);
                // Τo FieldName να αφαιρεθεί
                GridColumn gc = aGridView.Columns[RefFldName];
                // The child column that points to the master is hidden, since all rows shown share
                // the current master's key.
                if (gc != null) gc.Visible = false;
            }
            // IsReadOnly=1 makes the grid view-only. Otherwise new rows go at the bottom unless
            // DisableNewRow=1, and the navigator shows Remove only with EnableDelete=1.
            bool IsRO = ilLIB.ReadToken("IsReadOnly", Flag, ";") == "1";
            if (!IsRO)
            {
                if (ilLIB.ReadToken("DisableNewRow", Flag, ";") == "1")
                    aGridView.OptionsView.NewItemRowPosition = NewItemRowPosition.None;
                else
                    aGridView.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
                aGridView.OptionsNavigation.EnterMoveNextColumn = true;
                aGridView.OptionsSelection.InvertSelection = true;
                // The navigator's Append button is always hidden; new rows come from the new-item
                // row.
                aGridView.GridControl.UseEmbeddedNavigator = true;
                aGridView.GridControl.EmbeddedNavigator.Buttons.Append.Visible = false;
                aGridView.GridControl.EmbeddedNavigator.Buttons.Remove.Visible = (ilLIB.ReadToken("EnableDelete", Flag, ";") == "1");
                aGridView.GridControl.EmbeddedNavigator.ButtonClick += gc_EmbeddedNavigator_ButtonClick;
            }
            else
            {
                aGridView.OptionsBehavior.Editable = false;
                aGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            }
            // Runs after binding because it reads the view's DataSource to find the DataTable.
            SetupGridColumns(aGridView, Flag);
            // ReadOnlyCols names go through ilLIB.GetColName and are locked after
            // SetupGridColumns, so they stay locked whatever the column specs say.
            string ROCols = ilLIB.ReadToken("ReadOnlyCols", Flag, ";");
            if (!IsRO) aGridView.RowCellStyle += GridView_RowCellStyle;
            while (ROCols != "")
            {
                string aCol = ilLIB.GetColName(ilStandardLIB.StrUpToToken(ref ROCols, ","));
                aGridView.Columns[aCol].OptionsColumn.AllowEdit = false;
                aGridView.Columns[aCol].OptionsColumn.ReadOnly = true;
                aGridView.Columns[aCol].OptionsColumn.AllowFocus = false;
            }
            // The source passed is the GridControl's, which in the master-child case is the master
            // DataTable, not the child.
            SetupGridColumnAggregates(aGridView, ilLIB.ReadToken("ColumnSums", Flag, ";"), aGridView.GridControl.DataSource);
            #region misc
            //master detail view
            aGridView.OptionsDetail.EnableMasterViewMode = ilLIB.ReadToken("EnableMasterDetail", Flag, ";") == "1";
            // Editing follows FrmIsReadOnly only for grids not already set IsReadOnly, so a
            // read-only grid stays read-only.
            if (!IsRO) aGridView.OptionsBehavior.Editable = !FrmIsReadOnly;
            // Grids without editing get the memo-cell message box on click.
            if (IsRO || FrmIsReadOnly) aGridView.RowCellClick += new RowCellClickEventHandler(aGridView_RowCellClick);
            #endregion
        }
        public void SetBarItemVisibility(BarItem bi, bool IsVisible)
        {
            if (IsVisible)
                bi.Visibility = BarItemVisibility.Always;
            else
                bi.Visibility = BarItemVisibility.Never;
        }
        /// <summary>
        /// Switches tooltip font to Arial Unicode MS at AppSettings.LetterSize only for Chinese;
        /// other languages keep the controller's font.
        /// </summary>
        private void SetTooltipsFont(BarManager bm)
        {
            if (bm.ToolTipController == null) return;
            if (ilLIB.LangIsChinese)
            {
                bm.ToolTipController.Appearance.Font = new Font("Arial Unicode MS", AppSettings.LetterSize);
                bm.ToolTipController.ToolTipType = ToolTipType.Standard;
            }

        }
        /// <summary>
        /// Same Chinese-only font switch, for a bar item's appearance.
        /// </summary>
        private void SetBarItemFont(BarItem bi)
        {
            if (ilLIB.LangIsChinese)
            {
                bi.ItemAppearance.SetFont(new System.Drawing.Font("Arial Unicode MS", AppSettings.LetterSize));
            }

        }
        /// <summary>
        /// Locks bar customization on every visible bar and ensures both image lists exist,
        /// creating the large one only on request. Each item whose name is longer than three
        /// characters gets font, hint, caption and images from resources, and every item is
        /// disabled when FrmIsReadOnly is set.
        /// </summary>
        private void SetBarItemProps(BarManager bm, System.Resources.ResourceManager RsrcManager, bool loadLargeImages)
        {
            // Prefers the associated form's tooltip controller, otherwise the control's own
            // ttcCommon; a controller already set is kept.
            if (bm.ToolTipController == null) bm.ToolTipController = (AssociatedForm != null) ? ((ilFormInterface)AssociatedForm).ToolTipController : ttcCommon;
            bm.AllowCustomization = false;
            bm.AllowMoveBarOnToolbar = false;
            bm.AllowQuickCustomization = false;
            bm.AllowShowToolbarsPopup = false;
            for (int i = 0; i < bm.Bars.Count; i++)
                if (bm.Bars[i].Visible)
                {
                    bm.Bars[i].OptionsBar.AllowCollapse = false;
                    bm.Bars[i].OptionsBar.AllowDelete = false;
                    bm.Bars[i].OptionsBar.AllowQuickCustomization = false;
                    bm.Bars[i].OptionsBar.DisableCustomization = true;
                    bm.Bars[i].OptionsBar.DrawDragBorder = false;
                    bm.Bars[i].OptionsBar.DrawSizeGrip = false;
                    bm.Bars[i].OptionsBar.UseWholeRow = true;
                }
            SetTooltipsFont(bm);
            InitBarManagerImages(bm, isLarge: false);
            if (loadLargeImages) InitBarManagerImages(bm, isLarge: true);
            // Items named three characters or less skip resources and images, but the enabled
            // state at the end of the loop still applies to them.
            for (int i = 0; i < bm.Items.Count; i++)
            {
                BarItem bi = bm.Items[i];
                if (bi.Name.Length <= 3) continue;
                SetBarItemFont(bi);
                string BIName = bi.Name;
                // A missing Hint or Caption resource, returned as null, keeps the designer value.
                // The shortcut text is appended in parentheses after the hint.
                string rest = GetRsrcData(BIName + ".Hint");
                bi.Hint = (rest != null) ? rest : bi.Hint;
                if (bi.ShortcutKeyDisplayString != "") bi.Hint += " (" + bi.ShortcutKeyDisplayString + ")";
                rest = GetRsrcData(BIName + ".Caption");
                // The resource value "###" means an empty caption, for icon-only items.
                bi.Caption = (rest != null) ? ((rest == "###") ? "" : rest) : bi.Caption;
                // The image key is the name minus its first three characters, with "_" prepended
                // when it starts with a digit and cut at "__". "bbiSave__2" gives "Save"; "bbi3D"
                // gives "_3D".
                string key = BIName.Remove(0, 3);
                if (key != "" && ilLIB.IsInteger(key.Substring(0, 1))) key = "_" + key;
                if (key.IndexOf("__") > 0) key = key.Substring(0, key.IndexOf("__"));
                SetBarItemImage(bm, bi, key, RsrcManager);
                // Applies to every item, including those skipped above for short names.
                bm.Items[i].Enabled = !FrmIsReadOnly;
            }
        }
        /// <summary>
        /// Makes sure the bar manager has a 16 or 24 pixel ImageList with magenta as the
        /// transparent color. An existing source that is not an ImageList reads as null and is
        /// replaced.
        /// </summary>
        private void InitBarManagerImages(BarManager bm,bool isLarge)
        {
            ImageList imgs = (isLarge? bm.LargeImages:bm.Images) as ImageList;
            if (imgs == null)
            {
                imgs = new System.Windows.Forms.ImageList();
                imgs.TransparentColor = System.Drawing.Color.Magenta;
                int sz = isLarge ? 24 : 16;
                imgs.ImageSize = new System.Drawing.Size(sz, sz);
                if (isLarge)
                    bm.LargeImages = imgs;
                else
                    bm.Images = imgs;
            }
        }
        /// <summary>
        /// Looks up "&lt;key&gt;_16" and "&lt;key&gt;_24" bitmaps, plus "_d" disabled variants, and
        /// appends each to the matching image list. The item's index is then the list's last entry.
        /// The disabled variant is looked up only when the normal one exists.
        /// </summary>
        private void SetBarItemImage(BarManager bm, BarItem bi, string key, System.Resources.ResourceManager RsrcManager)
        {
            string ResourceKey;
            System.Drawing.Bitmap bmp;
            if (bm.Images != null)
            {
                ResourceKey = key + "_16";
                bmp = (System.Drawing.Bitmap)RsrcManager.GetObject(ResourceKey);
                // Images are appended on every call without checking for an existing key, so
                // repeated setup grows the list.
                if (bmp != null)
                {
                    ImageList imageList = (ImageList)bm.Images;
                    imageList.Images.Add(ResourceKey, bmp);
                    bi.ImageIndex = imageList.Images.Count - 1;
                    ResourceKey += "_d";
                    bmp = (System.Drawing.Bitmap)RsrcManager.GetObject(ResourceKey);
                    if (bmp != null)
                    {
                        imageList.Images.Add(ResourceKey, bmp);
                        bi.ImageIndexDisabled = imageList.Images.Count - 1;
                    }
                }
            }
            if(bm.LargeImages != null)
            {
                ResourceKey = key + "_24";
                bmp = (System.Drawing.Bitmap)RsrcManager.GetObject(ResourceKey);
                if (bmp != null)
                {
                    ImageList imageList = (ImageList)bm.LargeImages;
                    imageList.Images.Add(ResourceKey, bmp);
                    bi.LargeImageIndex = imageList.Images.Count - 1;
                    ResourceKey += "_d";
                    bmp = (System.Drawing.Bitmap)RsrcManager.GetObject(ResourceKey);
                    if (bmp != null)
                    {
                        imageList.Images.Add(ResourceKey, bmp);
                        bi.LargeImageIndexDisabled = imageList.Images.Count - 1;
                    }
                }
            }
        }
        /// <summary>
        /// Resources are read on the associated form when there is one, so form-level resources win
        /// over the control's.
        /// </summary>
        private string GetRsrcData(string Name)
        {
            ContainerControl ctrl;
            if (AssociatedForm == null)
                ctrl = this;
            else
                ctrl = AssociatedForm;
            return ilLIB.GetRsrcDataOnCtrl(ctrl, Name);
        }
        /// <summary>
        /// One-time preparation after construction. It picks the default resource manager when none
        /// is given and sets the form's title from "&lt;FormName&gt;.Text". It stores the auxiliary
        /// container list on the form or the control, sets up bar items, and finally lets ilLIB
        /// prepare child controls, editable unless FrmIsReadOnly.
        /// </summary>
        public void PrepareControls(BarManager bm, System.Resources.ResourceManager RsrcManager = null, string rsrcAuxContainers = "", bool loadLargeImages = false)
        {
            if (RsrcManager == null) RsrcManager = ILStandardLIB.ilStandardLIB.RsrcMngr.RsrcManager;
            if (AssociatedForm != null)
            {
                // The title comes straight from the resource lookup, with no fallback to the
                // designer text.
                AssociatedForm.Text = GetRsrcData(AssociatedForm.Name + ".Text");
                ((ilFormInterface)AssociatedForm).RsrcAuxContainers = rsrcAuxContainers;
            }
            else
                RsrcAuxContainers = rsrcAuxContainers;

            // Bar items are skipped when there is no bar manager or no resource manager.
            if (bm != null && RsrcManager != null)
                SetBarItemProps(bm, RsrcManager, loadLargeImages);
            ContainerControl ctrl;
            if (AssociatedForm == null)
                ctrl = this;
            else
                ctrl = AssociatedForm;
            Control parentcontainer;
            if (AssociatedForm != null)
                parentcontainer = AssociatedForm;
            else
                parentcontainer = this;
            // Both arguments resolve to the same object: the associated form when present,
            // otherwise this control.
            ilLIB.PrepareControlsOfParent(ctrl, parentcontainer, !FrmIsReadOnly);
        }

        /// <summary>
        /// Hook run after a layout reset, so subclasses can hide columns again.
        /// </summary>
        protected virtual void FixColmnsVisibility() { }
        /// <summary>
        /// Creates a fresh instance of the concrete subclass, which needs a parameterless
        /// constructor or Activator throws. That instance serves as the layout source for ctrl and
        /// is disposed straight after. FixColmnsVisibility runs after the reset.
        /// </summary>
        protected void ResetControlLayout(Control ctrl) {
            using (ilUserControl aUC = (ilUserControl)Activator.CreateInstance(GetType())) {
                ilLIB.ResetControlLayout(aUC, ctrl);
            }
            FixColmnsVisibility();
        }
        /// <summary>
        /// Runs for the "reset layout" popup items: finds the control the menu belongs to, resets
        /// its layout and prepares it again. Nothing happens when no control is found.
        /// </summary>
        protected virtual void HandleDXItemOnClick(object sender, EventArgs args)  {
            Control clickedControl = ilLIB.GetClickedControl(this, sender);
            if (clickedControl != null) {
                ResetControlLayout(clickedControl);
                ilLIB.PrepareControl(this, clickedControl, !FrmIsReadOnly);
            }
        }
        protected void DX_OnClick(object sender, EventArgs args) {
            HandleDXItemOnClick(sender, args);
        }

        /// <summary>
        /// Uses the Tag when it holds a Guid, otherwise the control's Name, to tie popup items to
        /// their control.
        /// </summary>
        private string GetCtrlCode(Control ctrl) {
            return ilLIB.IsGuid(ctrl.Tag) ? ctrl.Tag.ToString() : ctrl.Name;
        }

        /// <summary>
        /// Adds to a tree list's default menu the shared items whose Tag ends with this tree's
        /// code. The first item added starts a new group when the menu already has items.
        /// </summary>
        private void Tree_PopupMenuShowing(object sender, DevExpress.XtraTreeList.PopupMenuShowingEventArgs e) {
            if (e.Menu.MenuType == TreeListMenuType.Default) {
                string ctrlID = GetCtrlCode(sender as Control);
                // Only the first added item gets BeginGroup; later ones are reset to false.
                bool beginNewGroup = ((DXSubMenuItem)e.Menu).Items.Count > 0;
                foreach (DXMenuItem item in dxMenuItems) {
                    // Items without a Tag or tagged for another control are skipped.
                    if (item.Tag == null || !item.Tag.ToString().EndsWith(ctrlID))
                        continue;
                    item.BeginGroup = beginNewGroup;
                    beginNewGroup = false;
                    ((DXSubMenuItem)e.Menu).Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Same as the tree version, for the column-header menu of a grid view.
        /// </summary>
        private void Grid_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e) {
            if (sender is GridView == false)
                return;
            if (e.MenuType == GridMenuType.Column) {
                string ctrlID = GetCtrlCode((sender as GridView).GridControl);
                bool beginNewGroup = ((DXSubMenuItem)e.Menu).Items.Count > 0;
                foreach (DXMenuItem item in dxMenuItems) {
                    if (item.Tag == null || !item.Tag.ToString().EndsWith(ctrlID))
                        continue;
                    item.BeginGroup = beginNewGroup;
                    beginNewGroup = false;
                    ((DXSubMenuItem)e.Menu).Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Registers ";"-separated item captions, translated through the resource manager, as
        /// reset-layout menu items tagged "ResetLayout"+control code. A caption already in the
        /// shared list, from any control, is not added again, and that item keeps its Tag. The
        /// popup handler is attached with +=, once per call.
        /// </summary>
        protected void PrepareDXPopupMenuItem(Control ctrl, string items) {
            string ctrlID = GetCtrlCode(ctrl);
            string itemCaptions = items;
            while (itemCaptions != "") {
                string itemCaption = ilStandardLIB.StrUpToToken(ref itemCaptions, ";");
                string caption = ILStandardLIB.ilStandardLIB.RsrcMngr.rsrcGetMessage(itemCaption);
                // The lookup is by translated caption across the whole shared list.
                if (dxMenuItems.Find(itm => itm.Caption == caption) == null) {
                    DXMenuItem mItem = new DXMenuItem(caption, DX_OnClick);
                    mItem.Tag = "ResetLayout" + ctrlID;
                    dxMenuItems.Add(mItem);
                }
            }
            // Only tree lists and grids whose main view is a GridView get the popup handler; other
            // controls get items but no menu hook.
            if (ctrl is TreeList)
                (ctrl as TreeList).PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(Tree_PopupMenuShowing);
            else if (ctrl is GridControl && (ctrl as GridControl).MainView is GridView)
                ((ctrl as GridControl).MainView as GridView).PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(Grid_PopupMenuShowing);
        }

        /// <summary>
        /// Delete goes to HandleDelete, and its return value reports whether the key was handled.
        /// Other keys go to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref  Message msg, Keys keyData)
        {
            if (keyData == Keys.Delete) return HandleDelete();
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Default returns false: the key is reported as not handled, and the base handler is not
        /// called for Delete.
        /// </summary>
        protected virtual bool HandleDelete() { return false; }
        /// <summary>
        /// Lets child controls clean up through ilUIUtils, then unregisters from notifications,
        /// pairing with AddToNotificationClients.
        /// </summary>
        public virtual void BeforeDestruction()
        {
            ilUIUtils.CallBeforeDestruction(this);
            Notifications.NotificationsManager.RemoveNotificationClient(this as INotificationClient);
        }
        /// <summary>
        /// Registers this control for notifications; BeforeDestruction removes it again.
        /// </summary>
        protected void AddToNotificationClients()
        {
            Notifications.NotificationsManager.AddNotificationClient(this as INotificationClient);
        }
	    /// <summary>
	    /// Disposes the components container, which owns ttcCommon, before the base cleanup.
	    /// </summary>
	    protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);            
        }
        /// <summary>
        /// Designer setup. It creates the container and the shared tooltip controller with a
        /// standard-type Tahoma 8.25 font, and sets font-based scaling and a default size.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ttcCommon = new DevExpress.Utils.ToolTipController(this.components);
            this.SuspendLayout();
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            this.ttcCommon.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ilUserControl";
            this.Size = new System.Drawing.Size(292, 266);
            this.ResumeLayout(false);

        }
    }
}
