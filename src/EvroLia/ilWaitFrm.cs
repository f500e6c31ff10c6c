/*
 * Runs a long callback while a small borderless modal window shows progress text and an optional
 * cancel button. ShowProgress stores the callback and its data in the form and opens it modally.
 * The Shown handler then posts Run, so the callback starts only after the window is displayed. Run
 * calls the callback on the UI thread, passing the form so it can set Msg or reveal ButtonCancel,
 * and turns its result into the dialog result. The data is copied back to the caller whether or
 * not the callback succeeded.
 */
using System;
using System.Windows.Forms;

namespace EvroLia {
  /// <summary> Предоставляет возможность выполнить длительные операции с остановом </summary>
  public partial class ilWaitFrm : ilForm {

    /// <summary> Вызывемая процедура (Фон) </summary>
    public delegate int CallBackFunc(ilWaitFrm Sender, ref object cbData);

    /// <summary> Показывает прогресс выполнения. Возвращает 1 - при удачном выполнении Callback-и. </summary>
    /// <param name="cbf"> Процедура выполнения </param>
    /// <param name="cbData"> Параметр, используемый процедурой Callback-и и передаваемый в событиях (и результат) </param>
    /// <param name="owner"> Предок формы </param>
    public static int ShowProgress(CallBackFunc cbf, ref object cbData, Form owner = null) {
      using (ilWaitFrm wfrm = new ilWaitFrm()) {
        wfrm.fcbf = cbf;
        wfrm.fcbData = cbData; 
        // Only a callback result of 1 yields OK and a return of 1; any other result or a cancel
        // click gives 0.
        if (wfrm.ShowDialog(owner) == DialogResult.OK) {
          wfrm.Update();
          cbData = wfrm.fcbData;
          return 1;
        }

        cbData = wfrm.fcbData;
      }
      return 0;
    }

    CallBackFunc fcbf = null;
    object fcbData = null;

    public ilWaitFrm() {
      InitializeComponent();
      PrepareControls(null, null, null, false);
      lblMessage.Text = string.Empty;
      lblCanceling.Text = string.Empty;
      sbCancel.Visible = false;
      lblCanceling.Visible = false;
      lblMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      lblMessage.Width = Size.Width - 20;
      lblMessage.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Shadow;
    }

    private void Form2_Shown(object sender, EventArgs e) {
      if (fcbf == null)
        return;
      BeginInvoke(new MethodInvoker(Run));
    }

    private void Run() {
      Cursor cur = Cursor.Current;
      try{
        Cursor.Current = Cursors.WaitCursor;
        if (fcbf(this, ref fcbData) == 1)
          DialogResult = DialogResult.OK;
        else
          DialogResult = DialogResult.Cancel;
      }
      catch {
        DialogResult = DialogResult.Cancel;
        // Cancel is set before rethrowing so the dialog does not report success.
        throw;
      }
      finally { Cursor.Current = cur; }
    }

    #region private members

    public string Msg {
      // Update repaints at once, because the UI thread is busy inside the callback and would not
      // otherwise redraw.
      set {  lblMessage.Text = value;  lblMessage.Update(); }
    }

    public DevExpress.XtraEditors.SimpleButton ButtonCancel { get { return sbCancel; } }

    private void sbCancel_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.Cancel;
      lblCanceling.Visible = true;
      sbCancel.Enabled = false;
    }

   #endregion
  }
}
