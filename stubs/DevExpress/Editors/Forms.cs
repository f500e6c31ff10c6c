// Stand-in for DevExpress XtraEditors forms, buttons, labels and panels, LookAndFeel and SplashScreen (not served by any registry): only what this project calls, built on System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum FormShowMode { Default, AfterInitialization }
    public enum FormBorderEffect { Shadow }
    public enum LabelAutoSizeMode { Horizontal }
    public enum LineLocation { Bottom }

    public class XtraForm : Form
    {
        public XtraForm() { LookAndFeel = new UserLookAndFeel(this); }
        protected virtual FormShowMode ShowMode { get { return FormShowMode.Default; } }
        /// <summary>
        /// Stored only: no shadow is drawn, unlike DevExpress.
        /// </summary>
        public FormBorderEffect FormBorderEffect { get; set; }
        /// <summary>
        /// ControlBox also hides the minimize and maximize buttons, whereas the DevExpress CloseBox
        /// affects only the close button.
        /// </summary>
        public bool CloseBox { get { return ControlBox; } set { ControlBox = value; } }
        public UserLookAndFeel LookAndFeel { get; private set; }
        protected virtual AppearanceDefault DefaultAppearance { get { return new AppearanceDefault { BackColor = BackColor }; } }
    }

    public class XtraUserControl : UserControl
    {
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// Shows the standard WinForms message box, not a skinned one as DevExpress does.
        /// </summary>
        public static DialogResult Show(string text) { return MessageBox.Show(text); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(text, caption, buttons, icon); }
    }

    public class SimpleButton : Button
    {
    }

    public class LabelControl : Label
    {
        LabelAutoSizeMode autoSizeMode;
        public LabelControl() { AutoSize = true; Appearance = new AppearanceObject(); Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public AppearanceObject Appearance { get; private set; }
        public LineLocation LineLocation { get; set; }
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; AutoSize = true; }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            HorzAlignment h = Appearance.TextOptions.HAlignment;
            // Only Center is honoured; any other alignment, Far included, draws at the left,
            // unlike DevExpress, which right-aligns Far.
            ContentAlignment a = h == HorzAlignment.Center ? ContentAlignment.TopCenter : ContentAlignment.TopLeft;
            if (TextAlign != a) TextAlign = a;
            base.OnPaint(e);
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        BorderStyles borderStyle;
        public PanelControl() { BorderStyle = BorderStyles.Default; }
        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.LookAndFeel
{
    // The controls draw with the WinForms look, so a skin changes nothing.
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel(null);
        public UserLookAndFeel(object owner) { }
        public void SetSkinStyle(string skinName) { }
    }
}

namespace DevExpress.XtraWaitForm
{
    // Base of a wait form that SplashScreenManager shows; derived forms show the caption and description.
    public class WaitForm : XtraEditors.XtraForm
    {
        public WaitForm() { FormBorderStyle = FormBorderStyle.None; ShowInTaskbar = false; StartPosition = FormStartPosition.CenterScreen; TopMost = true; }
        public virtual void SetCaption(string caption) { Text = caption; }
        public virtual void SetDescription(string description) { }
    }
}

namespace DevExpress.XtraSplashScreen
{
    // Shows a new instance of the given wait form type (non-modal, on the calling thread) and closes it.
    public class SplashScreenManager : Component
    {
        readonly Form parentForm;
        readonly Type formType;
        Form waitForm;
        /// <summary>
        /// useFadeIn and useFadeOut are ignored, so the form appears and closes without the fade
        /// DevExpress plays.
        /// </summary>
        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut)
        {
            this.parentForm = parentForm;
            formType = splashFormType;
        }
        public void ShowWaitForm()
        {
            if (waitForm != null) return;
            waitForm = (Form)Activator.CreateInstance(formType);
            waitForm.Show();
            waitForm.Refresh();
        }
        public void CloseWaitForm()
        {
            if (waitForm == null) return;
            waitForm.Close();
            waitForm.Dispose();
            waitForm = null;
        }
        public void SetWaitFormCaption(string caption) { if (waitForm is XtraWaitForm.WaitForm) { ((XtraWaitForm.WaitForm)waitForm).SetCaption(caption); waitForm.Refresh(); } }
        public void SetWaitFormDescription(string description) { if (waitForm is XtraWaitForm.WaitForm) { ((XtraWaitForm.WaitForm)waitForm).SetDescription(description); waitForm.Refresh(); } }
        protected override void Dispose(bool disposing) { if (disposing) CloseWaitForm(); base.Dispose(disposing); }
    }
}
