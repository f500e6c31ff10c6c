/*
 * Binds data sources to DevExpress grids, tree lists and lookup editors, then rewrites each
 * control's field names to the exact spelling of the bound DataTable's columns. Each
 * AssignDataSource overload sets the source first and then calls AdjustCtrlFieldNames. That method
 * gets the table through GetTable and matches names through the DataColumnCollection indexer,
 * which falls back to a case-insensitive match. CallBeforeDestruction separately walks a control
 * tree before teardown.
 */
using DevExpress.Data.Filtering;
using ILStandardLIB;
using System.Data;
using System.Windows.Forms;

namespace EvroLia {
  public static class ilUIUtils {
    // DevExpress
    static DataTable GetTable(object dataSource) {
      var res = dataSource as DataTable;
      if (res == null && dataSource is DataView)
        return (dataSource as DataView).Table;
      return res;
    }

    public static void AssignDataSource(this DevExpress.XtraGrid.GridControl gc, object dataSource) {
      gc.DataSource = dataSource;
      AdjustCtrlFieldNames(gc, dataSource);
    }

    public static void AssignDataSource(this DevExpress.XtraVerticalGrid.VGridControl vgc, object dataSource) {
      vgc.DataSource = dataSource;
      AdjustCtrlFieldNames(vgc, dataSource);
    }

    public static void AssignDataSource(this DevExpress.XtraTreeList.TreeList tl, object dataSource) {
      tl.DataSource = dataSource;
      AdjustCtrlFieldNames(tl, dataSource);
    }

    public static void AssignKeyParent(this DevExpress.XtraTreeList.TreeList tl, object dataSource) {
      var dt = GetTable(dataSource);
      if (dt != null) {
        // Example: key field "ID" against a column named "Id" finds that column, and the key
        // becomes "Id"; a name with no matching column is left as it is.
        if (dt.Columns[tl.KeyFieldName] != null)
          tl.KeyFieldName = dt.Columns[tl.KeyFieldName].ColumnName;
        if (dt.Columns[tl.ParentFieldName] != null)
          tl.ParentFieldName = dt.Columns[tl.ParentFieldName].ColumnName;
      }
    }

    public static void AssignDataSource(this DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit ri, object dataSource) {
      ri.DataSource = dataSource;
      AdjustCtrlFieldNames(ri, dataSource);
    }

    // AdjustCtrlFieldNames helpers
    static void AdjustCtrlFieldNames(this object ctrl, object dataSource) {
      var dt = GetTable(dataSource);
      // When the passed source is not a table, the control's own DataSource is tried instead, so a
      // control already bound to a table can still be adjusted.
      if (dt == null) {
        if (ctrl is DevExpress.XtraGrid.GridControl)
          dataSource = (ctrl as DevExpress.XtraGrid.GridControl).DataSource;
        else if (ctrl is DevExpress.XtraVerticalGrid.VGridControl)
          dataSource = (ctrl as DevExpress.XtraVerticalGrid.VGridControl).DataSource;
        else if (ctrl is DevExpress.XtraTreeList.TreeList)
          dataSource = (ctrl as DevExpress.XtraTreeList.TreeList).DataSource;
        else if (ctrl is DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit)
          dataSource = (ctrl as DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit).DataSource;
        dt = GetTable(dataSource);
      }

      if (dt == null)
        return;

      if (ctrl is DevExpress.XtraGrid.GridControl) {
        var gc = ctrl as DevExpress.XtraGrid.GridControl;
        foreach (DevExpress.XtraGrid.Views.Base.ColumnView v in gc.ViewCollection)
          foreach (DevExpress.XtraGrid.Columns.GridColumn gcol in v.Columns)
            if (dt.Columns[gcol.FieldName] != null)
              gcol.FieldName = dt.Columns[gcol.FieldName].ColumnName;
      }
      else if (ctrl is DevExpress.XtraVerticalGrid.VGridControl) {
        // Vertical grids get their source but no renaming.
        return;
      }
      else if (ctrl is DevExpress.XtraTreeList.TreeList) {
        var tl = ctrl as DevExpress.XtraTreeList.TreeList;
        foreach (DevExpress.XtraTreeList.Columns.TreeListColumn tcol in tl.Columns)
          if (dt.Columns[tcol.FieldName] != null)
            tcol.FieldName = dt.Columns[tcol.FieldName].ColumnName;
        // Reads the tree list's own DataSource, so it relies on the source having been assigned
        // before this call.
        AssignKeyParent(tl, tl.DataSource);
      }
      else if (ctrl is DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit) {
        var lkup = ctrl as DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit;
        // Value and display members are matched the same way as the dropdown's columns below.
        if (dt.Columns[lkup.ValueMember] != null) 
          lkup.ValueMember = dt.Columns[lkup.ValueMember].ColumnName;
        if (dt.Columns[lkup.DisplayMember] != null)
          lkup.DisplayMember = dt.Columns[lkup.DisplayMember].ColumnName;
        foreach(DevExpress.XtraEditors.Controls.LookUpColumnInfo lci in lkup.Columns)
          if (dt.Columns[lci.FieldName] != null)
            lci.FieldName = dt.Columns[lci.FieldName].ColumnName;
      }
    }

    public static void CallBeforeDestruction(this Control parent) {
      // Recurses through child controls; an ilUserControl gets BeforeDestruction, and its own
      // children are not descended into here.
      foreach (Control child in parent.Controls) 
        if (child is ilUserControl)
          (child as ilUserControl).BeforeDestruction();
        else
          CallBeforeDestruction(child);
    }
  }
}
