/*
 * Edits a TextStyle in a modal dialog: Init loads the installed fonts and the style's values, and
 * each font or check box change redraws the preview. Only OK writes the choices back into the same
 * TextStyle object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ILStandardLIB;

namespace EvroLia.TextStyles
{
    public partial class TextStyleFrm : ilFormDialog
    {
        private TextStyle m_TextStyle;

        /// <summary>
        /// Returns true only when the user confirmed with OK, in which case textStyle was changed
        /// in place; on cancel it is left as passed.
        /// </summary>
        public static bool GetTextStyle(TextStyle textStyle)
        {
            using (TextStyleFrm frm = new TextStyleFrm(Guid.Empty, textStyle))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs only the designer setup, so m_TextStyle stays null and no fonts are loaded.
        /// </summary>
        public TextStyleFrm()
        {
            InitializeComponent();
        }

        public TextStyleFrm(Guid operationId, TextStyle textStyle) : base(operationId)
        {
            InitializeComponent();
            PrepareControls();
            AdjustStandardButtonsPositions();
            m_TextStyle = textStyle;

            Init();
        }

        private void Init()
        {
            foreach (FontFamily ff in FontFamily.Families)
            {
                cbFont.Properties.Items.Add(ff.Name);
            }
            // A saved font name that is not installed falls back to the first listed family.
            int item = cbFont.Properties.Items.IndexOf(m_TextStyle.FontName);
            if (item >= 0)
            {
                // This may redraw the preview before the check boxes are set; the Load handler
                // redraws it once all values are in place.
                cbFont.SelectedIndex = item;
            }
            else
            {
                cbFont.SelectedIndex = 0;
            }
            ceBold.Checked = m_TextStyle.IsBold;
            ceItalic.Checked = m_TextStyle.IsItalic;
            ceUnderline.Checked = m_TextStyle.IsUnderline;
            ceStrikeOut.Checked = m_TextStyle.IsStrikeOut;
            tbTest.Text = ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("TextStyleTestText");
        }

        private void checkEdit_CheckedChanged(object sender, EventArgs e)
        {
            SetTestTextStyle();
        }

        private void comboBoxEdit1_SelectedValueChanged(object sender, EventArgs e)
        {
            SetTestTextStyle();
        }

        private void TextStyleFrm_Load(object sender, EventArgs e)
        {
            tbTest.TextAlign = HorizontalAlignment.Center;
            SetTestTextStyle();
        }

        private void SetTestTextStyle()
        {
            // Flags are OR-ed, so with Bold and Underline checked the preview uses Bold|Underline
            // at 50 points in the chosen family. A family without that style (one with no
            // regular face, say) gets bold, italic or both added, whichever it has first.
            FontStyle fs = FontStyle.Regular;
            if (ceBold.Checked) fs |= FontStyle.Bold;
            if (ceItalic.Checked) fs |= FontStyle.Italic;
            if (ceUnderline.Checked) fs |= FontStyle.Underline;
            if (ceStrikeOut.Checked) fs |= FontStyle.Strikeout;
            string fontName = cbFont.Properties.Items[cbFont.SelectedIndex] as string;
            FontStyle checkedFs = fs;
            using (FontFamily ff = new FontFamily(fontName))
                foreach (FontStyle add in new[] { FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic })
                    if (!ff.IsStyleAvailable(fs)) fs = checkedFs | add;
            // The preview's previous font is its own, so it is released once replaced.
            Font oldFont = tbTest.Font;
            tbTest.Font = new Font(fontName, 50, fs);
            oldFont.Dispose();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // IsOverline is not touched here and keeps its value. Setting DialogResult to OK
            // closes the modal form and lets GetTextStyle return true.
            m_TextStyle.FontName = cbFont.Properties.Items[cbFont.SelectedIndex] as string;
            m_TextStyle.IsBold = ceBold.Checked;
            m_TextStyle.IsItalic = ceItalic.Checked;
            m_TextStyle.IsUnderline = ceUnderline.Checked;
            m_TextStyle.IsStrikeOut = ceStrikeOut.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
