/*
 * Sends raw keyboard messages to the TextBox inside the value form's editor to check two key
 * handlers. The numpad decimal key types the current culture's separator. F12 opens LocalizeFrm,
 * filtered to the form's category, only while localization mode is on. Both tests change global
 * state, the thread culture and ilStandardLIB.LocalizationMode, and restore it in finally.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using EvroLia;
using ILStandardLIB;
using Xunit;

namespace DialogTests
{
    [Collection("ui")]
    public class KeysTests
    {
        // Sends a key press to a control as the window system does: WM_KEYDOWN, WM_CHAR (none for '\0'), WM_KEYUP.
        static void Press(Control c, Keys key, char ch)
        {
            // WndProc is protected, so reflection calls it directly; the control then handles the
            // key on the same path as a real key press.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // 0x100, 0x102 and 0x101 are WM_KEYDOWN, WM_CHAR and WM_KEYUP; the Where drops the
            // WM_CHAR entry when ch is '\0', as for F12.
            foreach (int[] msg in new[] { new[] { 0x100, (int)key }, new[] { 0x102, (int)ch }, new[] { 0x101, (int)key } }.Where(m => m[1] != 0))
                wndProc.Invoke(c, new object[] { Message.Create(c.Handle, msg[0], (IntPtr)msg[1], IntPtr.Zero) });
        }

        [Fact]
        public void NumpadDecimalTypesTheUsersSeparator()
        {
            CultureInfo keep = Thread.CurrentThread.CurrentCulture;
            // de-DE uses ',' as its decimal separator, so the numpad key's output differs from the
            // '.' carried in WM_CHAR.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                object text = null;
                Ui.Drive<InputValueFrm>(() => InputValueFrm.GetValue("P", "L", "", false, 0, ref text), f =>
                {
                    // The DevExpress edit hosts a plain TextBox as its child, and typing reaches
                    // that child, so the messages go there.
                    TextBox tb = f.teValue.Controls.OfType<TextBox>().Single();
                    Press(tb, Keys.D1, '1');
                    Press(tb, Keys.Decimal, '.');
                    Press(tb, Keys.OemPeriod, '.');
                    Press(tb, Keys.D5, '5');
                    Ui.Get<SimpleButton>(f, "sbOK").PerformClick();
                });
                // The numpad key types the user's separator; the main keyboard's '.' stays as it is.
                Assert.Equal("1,.5", text);
            }
            finally { Thread.CurrentThread.CurrentCulture = keep; }
        }

        [Fact]
        public void F12OpensLocalizeFrmOnlyInLocalizationMode()
        {
            object v = null;
            string filter = null;
            int opened = 0;
            try
            {
                Ui.Drive<InputValueFrm>(() => InputValueFrm.GetValue("P", "L", "", false, 0, ref v), f =>
                {
                    TextBox tb = f.teValue.Controls.OfType<TextBox>().Single();
                    // The first F12 comes with localization mode off; the mode is then switched
                    // on, and the second press runs under a nested Drive for the modal
                    // LocalizeFrm.
                    Press(tb, Keys.F12, '\0');
                    ilStandardLIB.LocalizationMode = true;
                    Ui.Drive<LocalizeFrm>(() => Press(tb, Keys.F12, '\0'), lf =>
                    {
                        opened = Application.OpenForms.OfType<LocalizeFrm>().Count();
                        // The grid's DataView filter limits rows to the category equal to the
                        // calling form's class name.
                        filter = ((DataView)Ui.Get<GridControl>(lf, "xgcUser").DataSource).RowFilter;
                        lf.Close();
                    });
                    Ui.Get<SimpleButton>(f, "sbCancel").PerformClick();
                });
            }
            finally { ilStandardLIB.LocalizationMode = false; }
            Assert.Equal(1, opened);
            Assert.Equal("(Categ IN ('InputValueFrm'))", filter);
        }
    }
}
