/*
 * Tests InputValueFrm.GetValue by driving the modal form with Ui.Drive. Each step runs on the
 * shown form, fills teValue and clicks the OK button through Ok. Message boxes raised in between
 * are closed and their texts returned for checking. Kind "D" reads a trimmed number, kind "H"
 * reads a trimmed http or https address, and an empty kind reads plain text, here with masking and
 * a set width. Invalid input keeps the dialog open.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EvroLia;
using ILStandardLIB;
using Xunit;

namespace DialogTests
{
    [Collection("ui")]
    public class InputValueFrmTests
    {
        /// <summary>
        /// Clicking the form's own OK button, found by field name, makes the form's validation run
        /// exactly as for a user.
        /// </summary>
        static void Ok(InputValueFrm f, string text) { f.teValue.Text = text; Ui.Get<SimpleButton>(f, "sbOK").PerformClick(); }

        [Fact]
        public void NumberAddressAndTextAreReturned()
        {
            // Values are built with DecPt4View so the test holds for any separator; with ',' the
            // form first shows "2,5", and " 12,75 " is read back as 12.75.
            string dp = ilStandardLIB.DecPt4View.ToString();
            object v = 2.5;
            bool res = false;
            string shown = null, caption = null;
            Assert.Empty(Ui.Drive<InputValueFrm>(() => res = InputValueFrm.GetValue("Prompt", "Label", "D", false, 0, ref v),
                f => { shown = f.teValue.Text; caption = f.Text; Ok(f, " 12" + dp + "75 "); }));
            Assert.True(res);
            Assert.Equal("2" + dp + "5", shown);
            Assert.Equal("Prompt", caption);
            Assert.Equal(12.75, v);

            v = null;
            Assert.Empty(Ui.Drive<InputValueFrm>(() => res = InputValueFrm.GetValue("P", "L", "H", false, 0, ref v), f => Ok(f, " https://example.org/a?b=1 ")));
            Assert.True(res);
            Assert.Equal("https://example.org/a?b=1", v);

            v = "old";
            // With an empty kind, true and 300, the old value is the starting text, the edit masks
            // with '*' and the form is 300 wide.
            Assert.Empty(Ui.Drive<InputValueFrm>(() => res = InputValueFrm.GetValue("P", "L", "", true, 300, ref v),
                f => { Assert.Equal("old", f.teValue.Text); Assert.Equal('*', f.teValue.Properties.PasswordChar); Assert.Equal(300, f.Width); Ok(f, "new"); }));
            Assert.True(res);
            Assert.Equal("new", v);
        }

        [Fact]
        public void WrongNumberOrAddressKeepsDialogOpen()
        {
            object v = 7.0;
            bool res = true, open = false;
            // The box raised by "12x" is closed and recorded by Drive, so the second step still
            // finds the form visible and cancels; GetValue then returns false and v keeps 7.0.
            var msgs = Ui.Drive<InputValueFrm>(() => res = InputValueFrm.GetValue("P", "L", "D", false, 0, ref v),
                f => Ok(f, "12x"), f => { open = f.Visible; Ui.Get<SimpleButton>(f, "sbCancel").PerformClick(); });
            Assert.False(res);
            Assert.True(open);
            Assert.Equal(7.0, v);
            Assert.Equal(new[] { "The value is not a valid number" }, msgs);

            msgs = Ui.Drive<InputValueFrm>(() => res = InputValueFrm.GetValue("P", "L", "H", false, 0, ref v),
                f => Ok(f, "ftp://example.org"), f => Ok(f, "www.example.org"), f => Ok(f, "  "));
            Assert.True(res);
            Assert.Equal("", v);
            Assert.Equal(2, msgs.Count);
            Assert.All(msgs, m => Assert.Equal("The value is not a valid http or https address", m));
        }
    }
}
