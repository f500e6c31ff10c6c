/*
 * Tests how a TextStyle maps to VectorDraw text styles and how the text-style dialog shows and
 * edits it. GetVdTextStyle reuses a document style with the same font and flags, or else adds one
 * named "alc" plus the prefix plus a per-prefix counter. The dialog tests drive TextStyleFrm
 * through RunDialog and check the preview and whether the style changes on OK or cancel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DialogTests;
using EvroLia.TextStyles;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace XlsAndStylesTests
{
    /// <summary>
    /// Same "ui" collection as the formula dialog tests, so these dialogs are not run in parallel
    /// with them.
    /// </summary>
    [Collection("ui")]
    public class TextStyleTests
    {
        [Fact]
        public void GetVdTextStyleFindsOrAddsStyle()
        {
            vdDocument doc = new vdDocument();
            TextStyle ts = new TextStyle { FontName = "Arial", IsBold = true, IsUnderline = true };
            Assert.Equal("alcT_1", ts.GetVdTextStyle(doc, "T"));
            var added = doc.TextStyles.FindName("alcT_1");
            Assert.Equal("Arial", added.FontFile);
            Assert.True(added.Extra.Bold && added.Extra.IsUnderLine);
            Assert.False(added.Extra.IsItalic || added.Extra.IsOverLine || added.Extra.IsStrikeOut);

            // The font name differs only by case, yet the existing style is returned and nothing
            // is added.
            Assert.Equal("alcT_1", new TextStyle { FontName = "ARIAL", IsBold = true, IsUnderline = true }.GetVdTextStyle(doc, "T"));
            Assert.Single(doc.TextStyles);

            ts.IsOverline = true;
            // Adding overline makes a new flag combination, so a second T style is created.
            Assert.Equal("alcT_2", ts.GetVdTextStyle(doc, "T"));
            Assert.True(doc.TextStyles.FindName("alcT_2").Extra.IsOverLine);
            // Numbering is per prefix: the first D style is _1 although T already has two.
            Assert.Equal("alcD_1", ts.GetVdTextStyle(doc, "D"));
            Assert.Equal(3, doc.TextStyles.Count);
        }

        // Runs the dialog and, once it is shown, calls act on it.
        static bool RunDialog(TextStyle ts, Action<TextStyleFrm> act)
        {
            bool ok = false;
            Ui.Drive(() => ok = TextStyleFrm.GetTextStyle(ts), act);
            return ok;
        }

        [Fact]
        public void DialogShowsStyleAndWritesChoicesOnOk()
        {
            string[] families = FontFamily.Families.Select(f => f.Name).ToArray();
            // The last family is chosen so that switching to index 0 is a real change when more
            // than one family exists.
            string font = families.Last();
            TextStyle ts = new TextStyle { FontName = font, IsItalic = true, IsOverline = true };
            bool ok = RunDialog(ts, frm =>
            {
                ComboBoxEdit cb = Ui.Get<ComboBoxEdit>(frm, "cbFont");
                Assert.Equal(families, cb.Properties.Items.Cast<string>());
                Assert.Equal(font, cb.Properties.Items[cb.SelectedIndex]);
                Assert.True(Ui.Get<CheckEdit>(frm, "ceItalic").Checked);
                Assert.False(Ui.Get<CheckEdit>(frm, "ceBold").Checked);
                TextBox preview = Ui.Get<TextBox>(frm, "tbTest");
                // Overline has no FontStyle bit, so the preview shows italic only, at size 50.
                Assert.Equal(FontStyle.Italic, preview.Font.Style);
                Assert.Equal(50, preview.Font.Size);
                Assert.False(string.IsNullOrEmpty(preview.Text));

                cb.SelectedIndex = 0;
                Ui.Get<CheckEdit>(frm, "ceBold").Checked = true;
                Ui.Get<CheckEdit>(frm, "ceStrikeOut").Checked = true;
                Assert.Equal(FontStyle.Italic | FontStyle.Bold | FontStyle.Strikeout, preview.Font.Style);
                Assert.Equal(families[0], preview.Font.FontFamily.Name);
                Ui.Get<SimpleButton>(frm, "btnOk").PerformClick();
            });
            Assert.True(ok);
            Assert.Equal(families[0], ts.FontName);
            // Overline was never touched in the dialog and stays set; underline was never checked.
            Assert.True(ts.IsBold && ts.IsItalic && ts.IsStrikeOut && ts.IsOverline);
            Assert.False(ts.IsUnderline);
        }

        [Fact]
        public void DialogCancelLeavesStyle()
        {
            TextStyle ts = new TextStyle { FontName = "NoSuchFont", IsUnderline = true };
            bool ok = RunDialog(ts, frm =>
            {
                // An unknown font falls back to the first entry.
                Assert.Equal(0, Ui.Get<ComboBoxEdit>(frm, "cbFont").SelectedIndex);
                Ui.Get<CheckEdit>(frm, "ceUnderline").Checked = false;
                Ui.Get<CheckEdit>(frm, "ceBold").Checked = true;
                Ui.Get<SimpleButton>(frm, "btnCancel").PerformClick();
            });
            // Cancel returns false and leaves every property as it was.
            Assert.False(ok);
            Assert.Equal("NoSuchFont", ts.FontName);
            Assert.True(ts.IsUnderline);
            Assert.False(ts.IsBold);
        }
    }
}
