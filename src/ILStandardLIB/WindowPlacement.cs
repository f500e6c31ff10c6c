/*
 * Round-trips a form's placement through a string: GetPlacement writes its restore bounds with
 * invariant digits, and SetPlacement parses them back in the same order; the handle must belong to
 * a Form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ILStandardLIB
{
    /// <summary>A form's normal bounds and state as text "left,top,width,height,state", and back.</summary>
    public static class WindowPlacement
    {
        public static string GetPlacement(IntPtr handle)
        {
            Form frm = (Form)Control.FromHandle(handle);
            // Outside the Normal state, Bounds holds the maximized or minimized area, so
            // RestoreBounds is saved instead.
            Rectangle r = frm.WindowState == FormWindowState.Normal ? frm.Bounds : frm.RestoreBounds;
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", r.Left, r.Top, r.Width, r.Height, frm.WindowState);
        }

        public static void SetPlacement(IntPtr handle, string placement)
        {
            if (string.IsNullOrEmpty(placement)) return;
            Form frm = (Form)Control.FromHandle(handle);
            string[] p = placement.Split(',');
            frm.StartPosition = FormStartPosition.Manual;
            // The form is set to Normal first so that the Bounds below become its restore bounds
            // under the saved state.
            frm.WindowState = FormWindowState.Normal;
            frm.Bounds = new Rectangle(int.Parse(p[0], CultureInfo.InvariantCulture), int.Parse(p[1], CultureInfo.InvariantCulture), int.Parse(p[2], CultureInfo.InvariantCulture), int.Parse(p[3], CultureInfo.InvariantCulture));
            frm.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), p[4]);
        }
    }
}
