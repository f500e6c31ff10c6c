/*
 * Attaches key handlers to a form, with KeyPreview on so they run before its controls: the keypad
 * decimal key types the configured decimal character, and in localization mode F12 opens the
 * localization dialog.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace EvroLia
{
    public class HandleKeyEvents
    {
        private XtraForm m_Form;
        private bool IsDecimal = false;

        public HandleKeyEvents(XtraForm aFrm)
        {
            m_Form = aFrm;
            aFrm.KeyPreview = true;
            aFrm.KeyDown += Frm_KeyDown;
            aFrm.KeyPress += Frm_KeyPress;
        }

        private void Frm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyDown comes before KeyPress for the same key, so this flag tells the next KeyPress
            // whether the keypad decimal key was pressed.
            IsDecimal = (e.KeyCode == Keys.Decimal);
            if (ILStandardLIB.ilStandardLIB.LocalizationMode)
                if (!(m_Form is LocalizeFrm))
                    if (e.KeyCode == Keys.F12)
                    {
                        LocalizeFrm frm = new LocalizeFrm(m_Form, ILStandardLIB.ilStandardLIB.ApplicationFolder + "\\Resources\\LocalizedStrings.xml");
                        frm.ShowDialog();
                        e.Handled = true;
                    }
        }

        private void Frm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (IsDecimal)
            {
                e.KeyChar = ILStandardLIB.ilStandardLIB.DecPt4View;
                IsDecimal = false;
            }
        }
    }
}
