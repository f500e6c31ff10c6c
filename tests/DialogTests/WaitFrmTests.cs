/*
 * Tests ilWaitFrm.ShowProgress, which shows the wait window modally and runs a callback with the
 * window and a ref data object, and the separate ilWaitMessageFrm. Drive gets no steps here: the
 * callback does the work itself, and Drive's watchdog only guards against a window left open. The
 * callback's return decides the result. The tests check the data handed back, label updates, the
 * canceling state and the default caption.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EvroLia;
using Xunit;

namespace DialogTests
{
    [Collection("ui")]
    public class WaitFrmTests
    {
        [Fact]
        public void ShowProgressRunsCallbackOnShownWindow()
        {
            bool visible = false;
            string msg = null;
            object data = 1;
            int res = 0;
            // The callback runs while the window is visible and listed in OpenForms; setting Msg
            // updates lblMessage, and the incremented data comes back to the caller as 2.
            Ui.Drive<ilWaitFrm>(() => res = ilWaitFrm.ShowProgress((ilWaitFrm w, ref object d) =>
            {
                visible = w.Visible && Application.OpenForms.Cast<Form>().Contains(w);
                w.Msg = "Working";
                msg = Ui.Get<LabelControl>(w, "lblMessage").Text;
                d = (int)d + 1;
                return 1;
            }, ref data));
            Assert.Equal(1, res);
            Assert.True(visible);
            Assert.Equal("Working", msg);
            Assert.Equal(2, data);
        }

        [Fact]
        public void CancelOrOtherResultGivesZeroAndStillHandsDataBack()
        {
            object data = "in";
            bool canceling = false;
            int res = 1;
            // The cancel click arrives as a message while the callback keeps the window responsive.
            Ui.Drive<ilWaitFrm>(() => res = ilWaitFrm.ShowProgress((ilWaitFrm w, ref object d) =>
            {
                w.ButtonCancel.Visible = true;
                // BeginInvoke posts the click as a queued message, which is only handled while the
                // loop below pumps messages with DoEvents.
                w.BeginInvoke(new MethodInvoker(w.ButtonCancel.PerformClick));
                // Up to 1000 rounds of 5 ms, about 5 s, wait for the click to set DialogResult to
                // Cancel.
                for (int i = 0; i < 1000 && w.DialogResult != DialogResult.Cancel; i++) { Application.DoEvents(); Thread.Sleep(5); }
                // After a cancel click the form shows lblCanceling and disables the cancel button.
                canceling = Ui.Get<LabelControl>(w, "lblCanceling").Visible && !w.ButtonCancel.Enabled;
                d = "partial";
                return w.DialogResult == DialogResult.Cancel ? 0 : 1;
            }, ref data));
            Assert.Equal(0, res);
            Assert.True(canceling);
            Assert.Equal("partial", data);

            // A callback result of 2, neither 1 nor a cancel, still gives 0.
            Ui.Drive<ilWaitFrm>(() => res = ilWaitFrm.ShowProgress((ilWaitFrm w, ref object d) => 2, ref data));
            Assert.Equal(0, res);
        }

        [Fact]
        public void WaitMessageShowsCaptionAndDescriptionThenCloses()
        {
            using (ilWaitMessageFrm frm = new ilWaitMessageFrm())
            {
                // ShowWait opens a separate WaitMessageFrm found through OpenForms; CloseWait
                // closes and disposes it.
                frm.ShowWait("Loading", "Reading data");
                WaitMessageFrm wait = Application.OpenForms.OfType<WaitMessageFrm>().Single();
                Assert.True(wait.Visible);
                Assert.Equal("Loading", Ui.Get<LabelControl>(wait, "lblCaption").Text);
                Assert.Equal("Reading data", Ui.Get<LabelControl>(wait, "lblDescription").Text);
                frm.CloseWait();
                Assert.Empty(Application.OpenForms.OfType<WaitMessageFrm>());
                Assert.True(wait.IsDisposed);

                frm.ShowWait();
                wait = Application.OpenForms.OfType<WaitMessageFrm>().Single();
                // Without arguments the caption defaults to "Please wait".
                Assert.Equal("Please wait", Ui.Get<LabelControl>(wait, "lblCaption").Text);
                frm.CloseWait();
            }
        }
    }
}
