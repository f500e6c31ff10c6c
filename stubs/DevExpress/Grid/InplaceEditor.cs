// Stand-in for DevExpress grid in-place editing (not served by any registry): shows a RepositoryItem's editor over a DataGridView cell.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraGrid
{
    // The editor is a child of the host control (GridControl, VGridControl), laid over the cell.
    internal class InplaceEditor
    {
        readonly Control host;
        readonly DataGridView dgv;
        readonly Action<int, int, object> commit;
        public BaseEdit Editor;
        public int Row, Col;
        object original;
        public event EventHandler Shown, Hidden;

        public InplaceEditor(Control host, DataGridView dgv, Action<int, int, object> commit)
        {
            this.host = host; this.dgv = dgv; this.commit = commit;
        }

        public void Show(int row, int col, RepositoryItem ri, object value)
        {
            Close(true);
            Row = row; Col = col;
            Editor = (BaseEdit)ri.CreateEditor();
            Rectangle rc = dgv.GetCellDisplayRectangle(col, row, false);
            rc.Location = host.PointToClient(dgv.PointToScreen(rc.Location));
            if (rc.Height < Editor.Height) rc.Height = Editor.Height;
            Editor.Bounds = rc;
            original = value is DBNull ? null : value;
            Editor.EditValue = original;
            Editor.Leave += (s, e) => Close(true);
            Editor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { Close(true); dgv.Focus(); }
                else if (e.KeyCode == Keys.Escape) { Close(false); dgv.Focus(); }
            };
            host.Controls.Add(Editor);
            Editor.BringToFront();
            Editor.Focus();
            if (Shown != null) Shown(this, EventArgs.Empty);
        }

        public void Post()
        {
            if (Editor != null) Commit(Editor.EditValue);
        }

        void Commit(object value)
        {
            if (object.Equals(original, value is DBNull ? null : value)) return;
            try { commit(Row, Col, value); original = value; }
            catch (Exception x) when (x is ArgumentException || x is FormatException || x is InvalidCastException)
            {
                // A value the commit callback rejects is only set as error text on the
                // DataGridView cell, and Close still removes the editor, unlike DevExpress grids,
                // which by default report an invalid value and keep the editor open for
                // correction.
                if (Row < dgv.Rows.Count && Col < dgv.Columns.Count) dgv.Rows[Row].Cells[Col].ErrorText = x.Message;
            }
        }

        public void Close(bool post)
        {
            BaseEdit e = Editor;
            if (e == null) return;
            Editor = null;
            if (post) Commit(e.EditValue);
            host.Controls.Remove(e);
            if (Hidden != null) Hidden(this, EventArgs.Empty);
            if (host.IsHandleCreated) host.BeginInvoke((Action)e.Dispose); else e.Dispose();
        }
    }
}
